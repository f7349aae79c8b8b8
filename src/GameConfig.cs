/// <summary>
/// Static tuning values for the timed arena; RewardADUI and ScoreUI read arenaTime.
/// </summary>
public static class GameConfig
{
    public static int arenaActiveLevel = 36; //激活时间限制竞技场的关卡，大于此关卡激活
    public static int arenaTime = 60; //时间限制竞技场的最长时间
    public static float aiRevive = 0.5f;//时间限制复活概率
}
