/*
 * Checks the game's data tables and heading rule; only the driver-table check starts the game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void TheRankTableLoadsThroughJsonUtility()
    {
        CarLevelItem.LoadJson();
        Assert.Equal(Enumerable.Range(1, 35), CarLevelItem.items.Select(i => i.id));
        // Ids run from 1 to 35 with no gaps, and id 36 gives null. LevelScore runs from 30 at the
        // first rank to 540 at the last.
        Assert.Null(CarLevelItem.GetCarLevel(36));
        var silver = CarLevelItem.GetCarLevel(6);
        Assert.Equal("Silver 5", silver.grade);
        Assert.Equal(1, silver.upgrade);
        Assert.Equal(0.2f, silver.aiprobability, 3);
        Assert.Equal(30, CarLevelItem.GetCarLevel(1).LevelScore());
        Assert.Equal(540, CarLevelItem.GetCarLevel(35).LevelScore());
    }

    [Fact]
    public void TheDriverTableHasDistinctNamesAndMoreRowsThanAnyLevelHasSpawnPoints()
    {
        Play.Start();
        Assert.Equal(CarInfoItem.items.Length, CarInfoItem.items.Select(i => i.Name).Distinct().Count());
        Assert.All(CarInfoItem.items, i => Assert.NotNull(Resources.Load<Sprite>("UI/Guoqi/" + i.Country)));
        int most = GameManager.Instance.levelScenes.Max(l => l.transform.Find("AiCars").childCount);
        // Every driver needs a flag sprite under UI/Guoqi named by its Country. The table must
        // also have more rows than the busiest level has AI spawn points.
        Assert.True(CarInfoItem.items.Length > most);
    }

    [Fact]
    public void TheHeadingRuleDrivesAlongZAtZeroAndAlongXAtNinety()
    {
        // Heading 0 drives along +z, 90 along +x and 180 along -z, with a length equal to the
        // second argument.
        Assert.True(new Vector3(0, 0, 10) == Util.GetForceByAngles(0, 10));
        Assert.True(new Vector3(10, 0, 0) == Util.GetForceByAngles(90, 10));
        Assert.True(new Vector3(0, 0, -10) == Util.GetForceByAngles(180, 10));
    }
}
