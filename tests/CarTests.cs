/*
 * Checks car collisions, kill credit and the map during live rounds. Playing starts a normal round
 * and returns the AI cars after two seconds. Bump sets one car 1.5 units beside another along x
 * and steps one frame so the two touch. The tests push cars off the map and follow who scores, how
 * mass changes a push, the player's kill tip, an arena car's spare life, the map shrinking and AI
 * wandering.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
    static Car[] AiCars() => Play.Cars.cars.Where(c => c != Play.Cars.playerCar).Select(c => c.GetComponent<Car>()).ToArray();

    /// <summary>A normal round two seconds into play, when every AI car is in.</summary>
    static Car[] Playing()
    {
        Play.Start();
        Play.StartRound();
        Play.Run("wait 2");
        return AiCars();
    }

    /// <summary>Puts the hitter against the other car so they touch on the next physics step.</summary>
    static void Bump(Car hitter, Car other, float side = 1)
    {
        // side 1 puts the hitter on the +x side of the other car, and -1 puts it on the -x side.
        hitter.transform.position = other.transform.position + new Vector3(1.5f * side, 0, 0);
        Engine.Frame();
    }

    [Fact]
    public void ACarPushedOffTheMapIsOutAndTheCarThatHitItLastScoresOnceAndGrows()
    {
        var cars = Playing();
        Car hitter = cars[0], first = cars[1], victim = cars[2];
        // first touches the victim before hitter does, so hitter is the last to hit it and alone
        // should get the kill.
        Bump(first, victim, -1);
        Bump(hitter, victim);
        Assert.True(victim.GetComponent<Rigidbody>().velocity.magnitude > 0);
        // x = 100 is off the map, and one frame there marks the victim as about to die. After
        // CarWillExit it sinks below y -0.5 within 0.5 s, leaves the car list by 1.5 s and
        // compares equal to null by 2.5 s.
        victim.transform.position = new Vector3(100, 0, 0);
        Engine.Frame();
        Assert.True(victim.GetWillDie());
        victim.CarWillExit();
        Play.Run("wait 0.5");
        Assert.True(victim.transform.position.y < -0.5f);
        Play.Run("wait 1");
        Assert.DoesNotContain(victim.gameObject, Play.Cars.cars);
        Assert.Equal(1, hitter.carInfoItem.killed);
        Assert.Equal(0, first.carInfoItem.killed);
        Assert.True(hitter.transform.localScale.x > 1);
        Assert.True(hitter.GetComponent<Rigidbody>().mass > first.GetComponent<Rigidbody>().mass);
        Play.Run("wait 1");
        Assert.True(victim == null);
    }

    [Fact]
    public void TheHeavierCarIsPushedLessAndAKillWorthTheVictimsKillsPlusOne()
    {
        var cars = Playing();
        Car heavy = cars[0], light = cars[1], victim = cars[2];
        heavy.GetComponent<Rigidbody>().mass = 2;
        // With heavy at mass 2, the light car must come away more than twice as fast. The victim's
        // 2 kills make heavy's credit 2 + 1 = 3.
        victim.carInfoItem.killed = 2;
        Bump(heavy, light);
        Assert.True(light.GetComponent<Rigidbody>().velocity.magnitude > 2 * heavy.GetComponent<Rigidbody>().velocity.magnitude);
        Bump(heavy, victim);
        victim.CarWillExit();
        Play.Run("wait 1.1");
        Assert.Equal(3, heavy.carInfoItem.killed);
    }

    [Fact]
    public void ThePlayersKillTipShowsTheScoreAndHidesTwoSecondsAfterTheLastKill()
    {
        var cars = Playing();
        var player = Play.Cars.playerCar.GetComponent<PlayerCar>();
        Bump(player, cars[0]);
        cars[0].CarWillExit();
        // 玩家回到地图中心，免得自己开出地图
        player.transform.position = Vector3.zero;
        Assert.True(player.killTipGameObject.activeSelf);
        Assert.Equal("+1", player.killTipGameObject.GetComponent<TextMesh>().text);
        // Kills land at 0 s and 1.5 s. At 2.5 s the tip still shows, because the second kill
        // restarted its two-second timer, and at 3.6 s it is gone.
        Play.Run("wait 1.5");
        Bump(player, cars[1]);
        cars[1].CarWillExit();
        player.transform.position = Vector3.zero;
        Play.Run("wait 1");
        Assert.True(player.killTipGameObject.activeSelf);
        Play.Run("wait 1.1");
        Assert.False(player.killTipGameObject.activeSelf);
        Assert.Equal(2, GameManager.Instance.GetKillNum());
    }

    [Fact]
    public void InTheArenaACarWithTwoLivesRevivesOnceOnTheMapAndStaysListed()
    {
        Play.Start();
        Play.Run("press WaitingUI.ArenaAction", "press ArenaListUI.ArenaTimeLimitAction", "wait 0.1", "press RewardADUI.NoAction");
        Play.Until(() => Play.State == GameState.GameStatePlaying);
        var car = AiCars()[0];
        // With two lives, the first fall off the map uses one and puts the car back inside the map
        // bounds, inset by safePositionPadding. The second fall removes it.
        car.leftLife = 2;
        car.transform.position = new Vector3(100, 0, 0);
        Play.Run("wait 1.1");
        Assert.False(car.GetWillDie());
        Assert.Equal(1, car.leftLife);
        Assert.Contains(car.gameObject, Play.Cars.cars);
        var map = Play.Cars.mapBox.GetComponent<BoxCollider>().bounds;
        Assert.InRange(car.transform.position.x, map.min.x + car.safePositionPadding, map.max.x - car.safePositionPadding);
        Assert.InRange(car.transform.position.z, map.min.z + car.safePositionPadding, map.max.z - car.safePositionPadding);
        car.transform.position = new Vector3(100, 0, 0);
        Play.Run("wait 1.1");
        Assert.DoesNotContain(car.gameObject, Play.Cars.cars);
    }

    [Fact]
    public void TheMapShrinksWhilePlayingAndNotOnTheWaitingScreen()
    {
        Play.Start();
        var map = Play.Cars.mapBox.transform;
        // Five seconds on the waiting screen leave the scale at 1. Ten seconds of play give 1 − 10
        // × mapScaleRate on x to one decimal, with y unchanged.
        Play.Run("wait 5");
        Assert.Equal(1, map.localScale.x);
        Play.StartRound();
        Play.Run("wait 10");
        Assert.Equal(1 - 10 * GameManager.Instance.mapScaleRate, map.localScale.x, 1);
        Assert.Equal(1, map.localScale.y);
    }

    [Fact]
    public void AiCarsDriveToPointsAllOverTheMap()
    {
        Play.Start();
        Play.StartRound();
        var car = AiCars()[0];
        var size = Play.Cars.mapBox.GetComponent<BoxCollider>().bounds.size;
        // Across 200 calls from the car's position, the points must reach both the corner where x
        // and z exceed a quarter of the map size and the one where both are below minus a quarter.
        var points = Enumerable.Range(0, 200).Select(_ => car.RandomPointFromNavMesh(car.transform.position, 1)).ToList();
        Assert.Contains(points, p => p.x > size.x / 4 && p.z > size.z / 4);
        Assert.Contains(points, p => p.x < -size.x / 4 && p.z < -size.z / 4);
        var from = car.transform.position;
        Play.Run("wait 1");
        Assert.NotEqual(from, car.transform.position);
    }
}
