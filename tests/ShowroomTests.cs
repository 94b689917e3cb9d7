using UnityEngine;
using Xunit;

public class ShowroomTests : SceneTest
{
    [Fact]
    public void AutoRotateTurnsRotateSpeedDegreesEachSecond()
    {
        Run("load MainMenu");
        Transform turntable = Find<Transform>("Turntable");
        float before = turntable.eulerAngles.y;
        Run("wait 1");
        Assert.Equal(before + 10, turntable.eulerAngles.y, 2);
    }
}
