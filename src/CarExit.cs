using UnityEngine;

/// <summary>
/// Reports a car leaving the map when its trigger exits a collider tagged Map.
/// </summary>
public class CarExit : MonoBehaviour
{
    public GameObject carObject;        //挂载Car脚本的物体

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Fires per exit from each Map collider, so several overlapping ones can report more than
    /// once.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Map"))
        {
            //报告AI/Player已离开地图
            carObject.GetComponent<Car>().CarWillExit();
        }
    }
}
