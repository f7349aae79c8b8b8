using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Sits on a child of the level's Map and keeps the navigation area fitted to the map's box while
/// disableDymicNavMesh is false; the map shrinks during play.
/// </summary>
public class LocalNavMeshBuilder : MonoBehaviour
{
    [HideInInspector]
    public bool disableDymicNavMesh = false;

    NavMeshData navMesh;
    NavMeshDataInstance instance;
    BoxCollider mapCollider;
    List<NavMeshBuildSource> sources = new List<NavMeshBuildSource>();

    void OnEnable()
    {
        mapCollider = transform.parent.GetComponent<BoxCollider>();
        navMesh = new NavMeshData();
        instance = NavMesh.AddNavMeshData(navMesh);
        UpdateNavMesh();
    }

    void OnDisable()
    {
        instance.Remove();
    }

    void Update()
    {
        //地图缩小时 每帧重建导航
        if (!disableDymicNavMesh)
        {
            UpdateNavMesh();
        }
    }

    void UpdateNavMesh()
    {
        Bounds bounds = mapCollider.bounds;
        sources.Clear();
        sources.Add(new NavMeshBuildSource() { shape = NavMeshBuildSourceShape.Box, size = bounds.size });
        NavMeshBuilder.UpdateNavMeshData(navMesh, NavMesh.GetSettingsByID(0), sources, bounds);
    }
}
