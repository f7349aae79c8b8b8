/*
 * Returns false for every raycast check, so graphics on this object never catch pointer events and
 * touches pass through to whatever lies beneath.
 */
using UnityEngine;

/// <summary>
/// 屏蔽遥感事件。因为遥感为全屏，所以并不屏蔽
/// </summary>
public class TouchIgnore : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
    }
}
