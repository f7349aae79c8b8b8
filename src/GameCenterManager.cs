using UnityEngine;

/// <summary>
/// Leaderboard hooks; login, opening the board and score reporting all have empty bodies.
/// </summary>
public class GameCenterManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        LoginLeaderBoard();
    }

    private static void LoginLeaderBoard()
    {

    }

    /// <summary>
    /// 打开排行榜
    /// </summary>
    public static void OpenLeaderboard()
    {

    }

    public static void ReportScore(int score)
    {

    }
}
