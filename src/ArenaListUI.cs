/*
 * Button handlers for the arena list: both close it, and the timed option also sets the arena game
 * mode and flags the game as ready.
 */
using UnityEngine;

public class ArenaListUI : MonoBehaviour
{
    
    public void ArenaCloseAction()
    {
        UIManager.Instance.CloseArenaList();
    }
    
    public void ArenaTimeLimitAction()
    {
        UIManager.Instance.CloseArenaList();
        GameManager.Instance.gameMode = GameMode.GameModeArena1;
        UIManager.Instance.hasReady = true;
    }
}
