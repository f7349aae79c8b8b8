/// <summary>
/// Personal is the normal mode; the arena one is time-limited.
/// </summary>
public enum GameMode
{
    Personal,       //普通模式
    GameModeArena1  //时间限制竞技场
}
