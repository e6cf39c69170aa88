/*
 * Exercises the truck's CarController on level 2, the one level where the truck is shown, by
 * driving the console host as a player would. Each test starts the level, sends typed commands
 * written as semicolon-separated lists, and then reads back what the stub engine holds: wheel
 * torques, pad positions, sprites and the engine audio source. Tests that cannot be reached by
 * commands call the controller's own methods directly, such as Default, Pause and isGameStarted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarControllerTests : Play
{
    static WheelCollider Wheel(Level level, int n) => level.car.wheels[n].GetComponent<WheelCollider>();

    [Fact]
    public void PadsArePinnedFromTheRightEdgeScaledWithTheScreen()
    {
        Level level = Start("level2");
        // The width is set before "play" so the pads are placed for 1600 pixels. It is put back at
        // once because Screen is static and would otherwise carry over into other tests.
        Screen.width = 1600;
        Do(level, "play;wait 0.1");
        Screen.width = 800;
        Assert.Equal(1600 - 140, level.setup.race.transform.position.x);
        Assert.Equal(1600 - 360, level.setup.brake.transform.position.x);
        Assert.Equal(1600 - 160, level.setup.gear.transform.position.x);
        Assert.Equal(80, level.setup.race.transform.position.y);
    }

    [Fact]
    public void GasDrivesTheRearWheelsAndRaisesThePitchUntilLetGo()
    {
        Level level = Start("level2", "play;wait 0.1;down gas;wait 2");
        // Wheels 2 and 3 get the torque. Wheel 0 gets none because four-wheel drive is off.
        Assert.Equal(180, Wheel(level, 2).motorTorque);
        Assert.Equal(180, Wheel(level, 3).motorTorque);
        Assert.Equal(0, Wheel(level, 0).motorTorque);
        Assert.InRange(level.car.carIdle_audio.pitch, 1.4f, 1.42f);
        Do(level, "up;wait 1");
        Assert.Equal(0, Wheel(level, 2).motorTorque);
        // After letting go, wheel 4, one of the two extra wheels, brakes with 20, the
        // deacclerationSpeed that Level sets.
        Assert.Equal(20, Wheel(level, 4).brakeTorque);
        Assert.InRange(level.car.carIdle_audio.pitch, 0.98f, 1f);
    }

    [Theory]
    [InlineData("play;wait 0.1;down gear;up;down gas", -180, 0)]
    [InlineData("set fourwheeldrive 1;play;wait 0.1;down gas", 180, 180)]
    [InlineData("play;wait 0.1;rpm 500;down gas;wait 0.1", 0, 0)]
    public void GasTorqueFollowsGearDriveAndMaxSpeed(string commands, float rear, float front)
    {
        Level level = Start("level2", commands);
        Assert.Equal(rear, Wheel(level, 3).motorTorque);
        Assert.Equal(front, Wheel(level, 1).motorTorque);
    }

    [Fact]
    public void BrakeHoldsFourWheelsOnTheBrakingCentreOfMass()
    {
        Level level = Start("level2", "play;wait 0.1;down brake;wait 0.5");
        for (int n = 0; n < 4; n++)
            Assert.Equal(50, Wheel(level, n).brakeTorque);
        Assert.Equal(0, Wheel(level, 2).motorTorque);
        Assert.Equal(level.car.Center_of_Mass_Break, level.truck.GetComponent<Rigidbody>().centerOfMass);
    }

    [Fact]
    public void GearPadFlipsOncePerPressWithItsSprite()
    {
        CarController car = Start("level2", "play;wait 0.1;down gear;wait 0.5").car;
        SpriteRenderer pad = car.GearPad.GetComponent<SpriteRenderer>();
        Assert.False(car.isForwardGear);
        Assert.Same(car.gearReverse, pad.sprite);
        car.Default();
        Assert.Same(car.gearForward, pad.sprite);
    }

    [Fact]
    public void TyresSpinWithRpmAndSpeedComesFromTheRearWheel()
    {
        CarController car = Start("level2", "play;wait 0.1;rpm 100;wait 1").car;
        Assert.Equal(18, car.currentSpeed);
        // 100 rpm is 100 × 360 / 60 = 600 degrees a second, so after one second the tyre should
        // have turned about 600 degrees.
        Assert.InRange(car.tyre[5].localRotation.eulerAngles.x, 599, 601);
    }

    [Fact]
    public void AFourWheelTruckRunsItsWholeUpdate()
    {
        Level level = Start("level2");
        // Cutting to four wheels and clearing isGameHasMoreTires sends the controller down its
        // four-wheel path.
        level.car.wheels = level.car.wheels.Take(4).ToArray();
        level.car.isGameHasMoreTires = false;
        Do(level, "play;wait 0.1;rpm 100;wait 0.1");
        Assert.Equal(18, level.car.currentSpeed);
    }

    [Fact]
    public void PhoneFingersWorkThePadsAndLiftingThemAllLetsGo()
    {
        Level level = Start("level2 phone", "set fourwheeldrive 1;play;wait 0.1;down gas;down brake");
        Assert.Equal(0, Wheel(level, 2).motorTorque);
        Assert.Equal(0, Wheel(level, 0).motorTorque);
        Assert.Equal(50, Wheel(level, 0).brakeTorque);
        Do(level, "down gear;down joystick");
        Assert.False(level.car.isForwardGear);
        Assert.Same(level.car.joyReverse, level.car.joystick.GetComponent<SpriteRenderer>().sprite);
        // The gas finger is dragged 300 up and then lifted. The torque set in that frame stays
        // -180 because the gear is in reverse, and it falls to 0 a frame later.
        Do(level, "up;down gas;move 0 300;up");
        Assert.Equal(-180, Wheel(level, 2).motorTorque);
        Do(level, "wait 0.1");
        Assert.Equal(0, Wheel(level, 2).motorTorque);
    }

    [Theory]
    [InlineData("level2", 4)]
    [InlineData("level2 phone", 1)]
    public void HornSoundsOnceTheEngineHasStarted(string level, int times)
    {
        CarController car = Start(level, "play;wait 0.1;down horn;wait 0.1").car;
        Assert.Equal(times, car.carIdle_audio.oneShots.Count(clip => clip == car.hornSound));
    }

    [Fact]
    public void PauseHoldsTheTruckAndStoppedGameTakesNoInput()
    {
        // wait 2.5 runs 75 frames before the pause, the braking and stopping checked below.
        Level level = Start("level2", "play;wait 2.5");
        level.car.Pause(true);
        Do(level, "down gas;wait 0.1");
        level.car.Pause(false);
        level.car.isGameStarted(false);
        Do(level, "wait 0.1");
        for (int n = 0; n < 4; n++)
            Assert.Equal(900, Wheel(level, n).brakeTorque);
        Assert.Equal(0, Wheel(level, 2).motorTorque);
        Assert.True(level.car.carIdle_audio.isPlaying);
        level.car.SoundStop();
        Assert.False(level.car.carIdle_audio.isPlaying);
    }
}
