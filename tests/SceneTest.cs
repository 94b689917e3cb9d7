using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes and drives them with its commands, as the program does.</summary>
public abstract class SceneTest
{
    static SceneTest() => Program.Register();

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    /// <summary>What the commands print.</summary>
    protected static string Output(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>1 for each object that is active itself, else 0.</summary>
    protected static string Shown(params GameObject[] objects) => string.Concat(objects.Select(o => o.activeSelf ? "1" : "0"));

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
