using UnityEngine;

/// <summary>
/// One AI driver row. The whole driver table is held in the static items array once LoadJson has
/// run.
/// </summary>
[System.Serializable]
public class CarInfoItem
{
    /// <summary>
    /// Field names must match the JSON keys exactly; a renamed field quietly keeps its default
    /// value.
    /// </summary>
    [SerializeField]
    public string Name;
    /// <summary>
    /// ISO 3166 numeric country code; the flag sprite is "UI/Guoqi/" + Country.
    /// </summary>
    [SerializeField]
    public int Country;

    // 以下为运行时数据，不从表中读取
    [System.NonSerialized]
    public int killed; //击败数量
    [System.NonSerialized]
    public bool isPlayer; //是否玩家
    [System.NonSerialized]
    public float lastUpdateKillTime; //最后一次击败的游戏时间

    /// <summary>
    /// A bare JSON array of 16 drivers, each with a different name.
    /// </summary>
    private static string jsonContent = "[{\"Name\":\"XiaoLong\",\"Country\":156},{\"Name\":\"JakeTheSnake\",\"Country\":840},{\"Name\":\"Haruto\",\"Country\":392},{\"Name\":\"MinjunKim\",\"Country\":410},{\"Name\":\"Lukas\",\"Country\":276},{\"Name\":\"Le Baron\",\"Country\":250},{\"Name\":\"Oliver_UK\",\"Country\":826},{\"Name\":\"Giulia\",\"Country\":380},{\"Name\":\"ElToro\",\"Country\":724},{\"Name\":\"Dmitry\",\"Country\":643},{\"Name\":\"Joao\",\"Country\":76},{\"Name\":\"Arjun\",\"Country\":356},{\"Name\":\"Kangaroo Jack\",\"Country\":36},{\"Name\":\"MapleLeaf\",\"Country\":124},{\"Name\":\"Chuy\",\"Country\":484},{\"Name\":\"Somchai\",\"Country\":764}]";

    public static CarInfoItem[] items = null;

    public static void LoadJson()
    {
        // 只加载一次
        if (items != null) return;
        // JsonUtility 不能直接解析数组，外面包一层 Items
        items = CarLevelItem.FromJson<CarInfoItem>("{\"Items\":" + jsonContent + "}");
    }
}
