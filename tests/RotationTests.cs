/*
 * Checks that dragging around the steering wheel builds up a total rotation, which sets the steer
 * angle of the front wheel colliders and their disk models. It also checks the stop at 270 degrees
 * and tilt steering in the other mode.
 */
using System.Linq;
using Xunit;

public class RotationTests : Play
{
    /// <summary>
    /// The touch goes from the top of the wheel to its right and then to its bottom: two quarter
    /// turns, 180 degrees in all.
    /// </summary>
    const string QuarterTurnsFromTheTop = "down wheel;move 0 80;move 80 -80;move -80 -80;";

    [Fact]
    public void SteeringWheelTurnsTheFrontWheelsAndTheirModels()
    {
        Level level = Start("level2", "play;wait 0.1;" + QuarterTurnsFromTheTop + "up");
        Assert.Equal(180, level.car.totalRotation, 3);
        Assert.Equal(10, level.car.steer, 3);
        Assert.Equal(10, level.car.wheels[0].GetComponent<UnityEngine.WheelCollider>().steerAngle, 3);
        Assert.Equal(10, level.car.frdisks[1].localRotation.eulerAngles.y, 3);
    }

    [Fact]
    public void WheelStopsAt270DegreesDividedByTheSteerSetting()
    {
        string turns = string.Concat(Enumerable.Repeat("move -80 80;move 80 80;move 80 -80;move -80 -80;", 2));
        // Two more full circles would add 720 degrees, but the wheel stops at 270 while steer
        // still reads 10.
        Level level = Start("level2", "set steer 10;play;wait 0.1;" + QuarterTurnsFromTheTop + turns);
        Assert.Equal(270, level.car.totalRotation);
        Assert.Equal(10, level.car.steer, 3);
    }

    [Fact]
    public void TiltSteersInAnyOtherMode()
    {
        // In steering mode 1, the wheel drags are ignored (total rotation stays 0) and a tilt of
        // 0.5 alone gives a steer of 10.
        Level level = Start("level2", "set steering 1;play;wait 0.1;tilt 0.5;" + QuarterTurnsFromTheTop);
        Assert.Equal(0, level.car.totalRotation);
        Assert.Equal(10, level.car.steer, 3);
        Assert.Equal(10, level.car.frdisks[0].localRotation.eulerAngles.y, 3);
    }
}
