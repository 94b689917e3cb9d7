using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShowroomTests
{
    [Fact]
    public void AutoRotateTurnsRotateSpeedDegreesEachSecond()
    {
        AutoRotate rotate = new GameObject("Turntable").AddComponent<AutoRotate>();
        rotate.RotateSpeed = 30;
        for (int i = 0; i < 50; i++)
            SceneManager.RunFrame(0.02f);
        Assert.Equal(30, rotate.transform.eulerAngles.y, 2);
    }
}
