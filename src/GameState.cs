/// <summary>
/// The round's phases, in the order GameManager's loop passes through them.
/// </summary>
public enum GameState
{
    GameStateWaiting,   //等待页
    GameStateRewardAd,  //激励广告
    GameStateReadying,  //即将开始
    GameStatePlaying,   //游戏中
    GameStatePause,     //暂停
    GameStateVictory,   //胜利
    GameStateResult     //结果
}
