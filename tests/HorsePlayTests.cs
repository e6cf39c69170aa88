/*
 * Checks how the joystick leads the current horse while the others follow, and how each arrival
 * parks that horse and moves on to the next. It also checks how many arrivals finish each level
 * and the level 4 switch from horses to the truck.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HorsePlayTests : Play
{
    [Fact]
    public void JoystickLeadsTheCurrentHorseAndTheOthersWalkAfterIt()
    {
        // Dragging the joystick 40 to the right for one second moves the led horse to about x 2.6.
        // The second horse trails behind at between -1 and -0.5.
        Level level = Start("level3", "play;down joystick;move 40 0;wait 1");
        Assert.InRange(level.horses[0].transform.position.x, 2.5f, 2.7f);
        Assert.InRange(level.horses[1].transform.position.x, -1f, -0.5f);
        Assert.True(level.setup.horseArrow[0].activeSelf);
        Assert.Equal(40, level.destination.transform.position.x);
    }

    [Theory]
    [InlineData("level1", 30)]
    [InlineData("level3", 50)]
    public void DestinationMovesToEachHorsesSpotInLevel3(string name, float x)
    {
        // After the first arrival, the destination moves to x 30 in level 1 and to x 50 in level
        // 3.
        Assert.Equal(x, Start(name, "play;reach;wait 0.1").destination.transform.position.x);
    }

    [Fact]
    public void ArrivingHorseIsParkedAndTheNextIsLed()
    {
        Level level = Start("level1", "play;reach");
        GameObject first = level.horses[0];
        Assert.Equal(first.GetComponent<HorsePlay>().parkedHorse[0].transform.position, first.transform.position);
        Assert.False(level.setup.horseArrow[0].activeSelf);
        Assert.Equal("Idle03", first.animation.playing);
        Assert.Equal(1, HorsePlay.reachCount);
        Assert.True(level.setup.horseArrow[1].activeSelf);
        Assert.False(level.setup.successDialogue.activeSelf);
    }

    [Theory]
    [InlineData("level1", 3, true)]
    [InlineData("level5", 3, false)]
    [InlineData("level5", 5, true)]
    public void TheLevelsLastHorseFinishesIt(string name, int arrivals, bool finished)
    {
        // Level 1 finishes after 3 arrivals, while level 5 needs 5. Finishing sets the time scale
        // to 0, and 1 means play goes on.
        Level level = Start(name, "play" + string.Concat(Enumerable.Repeat(";reach", arrivals)));
        Assert.Equal(finished, level.setup.successDialogue.activeSelf);
        Assert.Equal(finished ? 0 : 1, Time.timeScale);
    }

    [Fact]
    public void Level4SwapsTheLastHorseForTheTruck()
    {
        // After five horse arrivals, level 4 hides the horse, joystick and parked truck and shows
        // the truck, its destination and its arrow instead of success.
        Level level = Start("level4", "play;reach;reach;reach;reach;reach");
        Assert.False(level.setup.successDialogue.activeSelf || level.setup.horseObject.activeSelf || level.setup.joyStick.activeSelf);
        Assert.False(level.setup.parkedTruck.activeSelf || level.destination.activeSelf);
        Assert.True(level.truck.activeSelf && level.truckDestination.activeSelf && level.setup.truckarrow.activeSelf);
        // Holding gas sets the motor torque on wheel 2 to 180. One more arrival with the truck
        // finishes the level.
        Do(level, "wait 0.1;down gas;wait 0.1");
        Assert.Equal(180, level.car.wheels[2].GetComponent<WheelCollider>().motorTorque);
        Do(level, "reach");
        Assert.True(level.setup.successDialogue.activeSelf);
    }
}
