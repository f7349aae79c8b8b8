/*
 * Caps the application's target frame rate at 30 when this component wakes.
 */
using UnityEngine;

public class FrameController : MonoBehaviour
{
    private float m_UpdateShowDeltaTime = 0.01f;
    private float m_LastUpdateShowTime;
    private int m_FrameUpdate;
    private float m_FPS;

    void Awake()
    {
        Application.targetFrameRate = 30;
    }
}
