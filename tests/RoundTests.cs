/*
 * Plays normal rounds through Play. It covers the launch state, a round where the untouched player
 * drives straight off the map to the result screen, steering by drag, a forced win that crosses
 * into a new rank grade, and progress that must survive a relaunch on the same save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void LaunchShowsTheWaitingScreenOverALevelWithEverySpawnPointFilled()
    {
        Play.Start();
        Engine.Frame();
        Assert.Equal(GameState.GameStateWaiting, Play.State);
        Assert.NotNull(Play.Live<WaitingUI>());
        Assert.Equal(30, Application.targetFrameRate);
        // A launch loads all 35 rank rows and spawns level 0 in order. The i-th AI car sits at the
        // local position of the i-th child of the level's AiCars, and each car has its own name.
        Assert.Equal(35, CarLevelItem.items.Length);
        var level = GameManager.Instance.levelScenes[0].transform.Find("AiCars");
        var aiCars = Play.Cars.cars.Where(c => c != Play.Cars.playerCar).ToList();
        Assert.Equal(level.childCount, aiCars.Count);
        Assert.Equal(level.childCount, Play.Cars.transform.Find("AiCars").childCount);
        for (int i = 0; i < level.childCount; i++) Assert.Equal(level.GetChild(i).localPosition, aiCars[i].transform.localPosition);
        Assert.Equal(aiCars.Count, aiCars.Select(c => c.GetComponent<Car>().carInfoItem.Name).Distinct().Count());
        // Exactly one local notification is scheduled at launch, repeating daily at 20:30.
        var reminder = Assert.Single(NotificationServices.scheduledLocalNotifications);
        Assert.Equal(new System.TimeSpan(20, 30, 0), reminder.fireDate.TimeOfDay);
        Assert.Equal(CalendarUnit.Day, reminder.repeatInterval);
    }

    [Fact]
    public void ANormalRoundEndsOnTheResultScreenAndTheNextLevelIsPlayed()
    {
        Play.Start();
        int level = SaveManager.Instance.scenesIndex;
        // One second after Start the round is still readying with READY? shown; GO! shows 1.5 s
        // later.
        Play.Run("press WaitingUI.StartAction", "wait 1");
        Assert.Equal(GameState.GameStateReadying, Play.State);
        Assert.Contains("READY?", Play.Run("show"));
        Play.Run("wait 1.5");
        Assert.Contains("GO!", Play.Run("show"));
        Play.Until(() => Play.State == GameState.GameStatePlaying);
        // 玩家不转向，直行开出地图
        Play.Until(() => Play.State == GameState.GameStateResult);
        var shown = Play.Run("show");
        // The player's rank is one more than the cars still listed when the round ends, and the
        // next level index is already saved to PlayerPrefs.
        Assert.Contains("ResultUI/Rank: " + (Play.Cars.cars.Count + 1), shown);
        Assert.Contains("ResultUI/Kill: 0", shown);
        Assert.NotEqual(level, SaveManager.Instance.scenesIndex);
        Assert.Equal(SaveManager.Instance.scenesIndex, PlayerPrefs.GetInt("scenesIndex"));
        Play.Run("press ResultUI.ContinueAction", "wait 0.1");
        Assert.Equal(GameState.GameStateWaiting, Play.State);
        Assert.Equal(1, SaveManager.Instance.gameModeNormalCount);
        // After Continue, the new level's spawn points plus the player's car make up the car list.
        Assert.Equal(GameManager.Instance.levelScenes[SaveManager.Instance.scenesIndex].transform.Find("AiCars").childCount + 1, Play.Cars.cars.Count);
    }

    [Fact]
    public void ADragTurnsThePlayersCarAndItDrivesThatWay()
    {
        Play.Start();
        Play.StartRound();
        var car = Play.Cars.playerCar.transform;
        // A drag of (100, 100) turns the car to 45°, and 0.5 s of driving moves it equally in x
        // and z by about 3 units. A drag of (0, -50) turns it to 180°, and (30, 0) then leaves it
        // at 180°.
        Play.Run("drag 100 100");
        Assert.Equal(45, car.eulerAngles.y, 1);
        var from = car.position;
        Play.Run("wait 0.5");
        var moved = car.position - from;
        Assert.Equal(moved.x, moved.z, 2);
        Assert.Equal(3, moved.magnitude, 0);
        Play.Run("drag 0 -50");
        Assert.Equal(180, car.eulerAngles.y, 1);
        Play.Run("drag 30 0");
        Assert.Equal(180, car.eulerAngles.y, 1);
    }

    [Fact]
    public void AForcedWinRaisesThePlayerLevelAndTheNextWaitingScreenShowsTheNewGrade()
    {
        Play.Start();
        // The debug panel sets level 5, and the win makes it 6, saved as playerCarLevel; RuleTests
        // reads level 6 as the Silver 5 row. The result screen 3.1 s into the victory must not
        // show that grade yet. The waiting screen after it does, with a blue outline.
        Play.Run("press DebugGMUI.OpenDebug", "type DebugGMUI.playerLevelObj 5", "press DebugGMUI.PlayerLevelChangeAction", "wait 0.1");
        Assert.Equal(5, SaveManager.Instance.playerLevel);
        Play.StartRound();
        Play.Run("press DebugGMUI.VictoryAction");
        Play.Until(() => Play.State == GameState.GameStateVictory);
        Assert.True(GameManager.Instance.victoryCm.activeSelf);
        Assert.Equal(6, PlayerPrefs.GetInt("playerCarLevel"));
        Play.Run("wait 3.1");
        var shown = Play.Run("show");
        Assert.Contains("ResultUI/Rank: 1", shown);
        Assert.DoesNotContain("Silver 5", shown);
        Play.Run("press ResultUI.ContinueAction", "wait 0.1");
        var grade = Play.Live<WaitingUI>().gradeText;
        Assert.True(grade.activeInHierarchy);
        Assert.Equal("Silver 5", grade.GetComponent<Text>().text);
        Assert.Equal(new Color(48 / 255f, 90 / 255f, 138 / 255f), grade.GetComponent<Outline>().effectColor);
        // 不跨段位的胜利不再提示
        Play.StartRound();
        Play.Run("press DebugGMUI.VictoryAction");
        Play.Until(() => Play.State == GameState.GameStateResult);
        Play.Run("press ResultUI.ContinueAction", "wait 0.1");
        Assert.Equal(7, SaveManager.Instance.playerLevel);
        Assert.False(Play.Live<WaitingUI>().levelUpObj.activeSelf);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Play.Start();
        // The name Rosa, skin 2 from one NextSkin, the player level raised from 1 to 2 by the
        // forced win, the kill count and the level index must all come back when Start(keepSave:
        // true) reopens the same save folder.
        Play.Run("type WaitingUI.nameObj Rosa", "press WaitingUI.NextSkinAction", "type DebugGMUI.levelObj 2", "press DebugGMUI.LevelChangeAction", "wait 0.1");
        Play.StartRound();
        Play.Run("press DebugGMUI.VictoryAction");
        Play.Until(() => Play.State == GameState.GameStateResult);
        int kills = SaveManager.Instance.killCount, level = SaveManager.Instance.scenesIndex;
        Assert.Equal(Play.Cars.killCarInfoList.Count, kills);
        Application.Quit();
        Play.Start(keepSave: true);
        Assert.Equal(2, SaveManager.Instance.playerSkin);
        Assert.Equal("Rosa", Play.Live<WaitingUI>().nameObj.GetComponent<InputField>().text);
        Assert.Equal(2, SaveManager.Instance.playerLevel);
        Assert.Equal(kills, SaveManager.Instance.killCount);
        Assert.Equal(level, SaveManager.Instance.scenesIndex);
        Assert.Equal(GameManager.Instance.levelScenes[level].transform.Find("AiCars").childCount + 1, Play.Cars.cars.Count);
    }
}
