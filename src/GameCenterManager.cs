using UnityEngine;

/// <summary>
/// Leaderboard through the engine's Social API: logs in at start, reports the kill total to one
/// board and opens the board UI. Each result is only logged.
/// </summary>
public class GameCenterManager : MonoBehaviour
{
    // 排行榜id
    const string leaderboardId = "kill_count";

    // Use this for initialization
    void Start()
    {
        LoginLeaderBoard();
    }

    private static void LoginLeaderBoard()
    {
        Social.localUser.Authenticate(success => Debug.Log("leaderboard login: " + success));
    }

    /// <summary>
    /// 打开排行榜
    /// </summary>
    public static void OpenLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ReportScore(int score)
    {
        Social.ReportScore(score, leaderboardId, success => Debug.Log("leaderboard report " + score + ": " + success));
    }
}
