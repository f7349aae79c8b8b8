using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of the AI and player cars: pushes on collision, falls off the map, scores and grows on a
/// kill, and revives in the arena while it has lives left.
/// </summary>
public class Car : MonoBehaviour
{
    [Header("车身贴图")]
    public Texture[] carBodyTextures;
    [Header("表情贴图")]
    public Texture[] carFaceTextures;
    [Header("车模型")]
    public GameObject carModel;
    [Header("碰撞特效")]
    public GameObject collisionPrefab;

    [Header("行驶速度")]
    public float speed = 10;
    [Header("被撞后的推力")]
    public float pushForce = 15;
    [Header("被撞后失控的时间")]
    public float pushTime = 0.5f;
    [Header("得分后长大的比例")]
    public float growScale = 0.1f;
    [Header("得分后增加的质量")]
    public float growMass = 0.2f;
    [Header("掉落多久后出局")]
    public float dieDelay = 1f;
    [Header("胜利后每秒旋转的角度")]
    public float victoryRotateSpeed = 180;
    [Header("随机点离地图边缘的最小距离")]
    public float safePositionPadding = 1;

    [HideInInspector]
    public CarsController carsController;
    [HideInInspector]
    public CarInfoItem carInfoItem;
    [HideInInspector]
    public CarInfoItem killerCarInfoItem;
    [HideInInspector]
    public int leftLife = 1;

    protected bool willDie = false;
    protected bool disableAuto = false;
    protected Rigidbody rb;
    protected float currentSpeed;

    Car lastHitCar;         //最后撞到自己的车
    float pushLeftTime;     //剩余失控时间

    protected virtual void Start()
    {
        rb = GetComponent<Rigidbody>();
        currentSpeed = speed;
    }

    /// <summary>
    /// AI cars get this while still inactive, before Start, so it uses nothing that Start sets.
    /// </summary>
    public virtual void BeginGame()
    {
        willDie = false;
        disableAuto = false;
        lastHitCar = null;
        killerCarInfoItem = null;
    }

    protected virtual void FixedUpdate()
    {
        //死亡中 交给重力掉落
        if (willDie)
        {
            return;
        }

        //被撞后推力逐渐减小，结束后恢复控制
        if (disableAuto)
        {
            pushLeftTime -= Time.deltaTime;
            rb.velocity = new Vector3(rb.velocity.x * 0.9f, rb.velocity.y, rb.velocity.z * 0.9f);
            if (pushLeftTime <= 0)
            {
                rb.velocity = Vector3.zero;
                disableAuto = false;
            }
            return;
        }

        //非游戏中 原地不动
        if (GameManager.Instance.gameState != GameState.GameStatePlaying)
        {
            rb.velocity = Vector3.zero;
        }
    }

    protected virtual void LateUpdate()
    {
        //车身保持水平
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    void OnCollisionEnter(Collision collision)
    {
        Car other = collision.gameObject.GetComponent<Car>();
        if (other == null || willDie)
        {
            return;
        }
        //记录最后撞到自己的车
        lastHitCar = other;
        killerCarInfoItem = other.carInfoItem;
        OnCarCollision(collision.contacts[0].point, collision.rigidbody.mass);
    }

    /// <summary>
    /// Pushes the car away from the point, harder the heavier the other car is against its own
    /// mass, and takes control from it for pushTime.
    /// </summary>
    protected virtual void OnCarCollision(Vector3 collisionPoint, float targetMass)
    {
        Vector3 direction = transform.position - collisionPoint;
        direction.y = 0;
        rb.velocity = direction.normalized * pushForce * targetMass / rb.mass;
        disableAuto = true;
        pushLeftTime = pushTime;
    }

    /// <summary>
    /// Acts once only: CarExit can report twice. The car that hit it last scores, and once the car
    /// has fallen it is handed to CarDie.
    /// </summary>
    public virtual void CarWillExit()
    {
        if (willDie)
        {
            return;
        }
        willDie = true;
        if (lastHitCar != null)
        {
            lastHitCar.AddScore(carInfoItem.killed + 1, this);
        }
        StartCoroutine(DelayDie());
    }

    IEnumerator DelayDie()
    {
        yield return new WaitForSeconds(dieDelay);
        carsController.CarDie(gameObject);
    }

    protected virtual void AddScore(int targetKillNumber, Car targetCar)
    {
        //竞技场每次只加1
        carInfoItem.killed += GameManager.Instance.gameMode == GameMode.GameModeArena1 ? 1 : targetKillNumber;
        carInfoItem.lastUpdateKillTime = Time.time;
        //长大并变重
        transform.localScale += Vector3.one * growScale;
        rb.mass += growMass;
    }

    /// <summary>
    /// One life less, back on the map at a random point, standing still.
    /// </summary>
    public virtual void Revive()
    {
        leftLife -= 1;
        willDie = false;
        disableAuto = false;
        rb.velocity = Vector3.zero;
        transform.position = RandomPointFromNavMesh(carsController.mapBox.transform.position, 1);
    }

    public virtual void DidDie()
    {
        //彻底出局
        rb.velocity = Vector3.zero;
        rb.isKinematic = true;
        enabled = false;
    }

    public bool GetWillDie()
    {
        return willDie;
    }

    /// <summary>
    /// The last car left stops and turns on the spot.
    /// </summary>
    protected void VictoryUpdate()
    {
        rb.velocity = Vector3.zero;
        transform.Rotate(0, victoryRotateSpeed * Time.deltaTime, 0);
    }

    /// <summary>
    /// A random point of the navigation area at least safePositionPadding inside its edge. range is
    /// counted in map sizes, so 1 reaches any part of the map. Gives negativeInfinity when none is
    /// found.
    /// </summary>
    public Vector3 RandomPointFromNavMesh(Vector3 center, float range)
    {
        Vector3 size = carsController.mapBox.GetComponent<Collider>().bounds.size * range;
        for (int i = 0; i < 30; i++)
        {
            Vector3 point = center + new Vector3(Random.Range(-size.x, size.x), 0, Random.Range(-size.z, size.z));
            NavMeshHit hit;
            NavMeshHit edge;
            if (NavMesh.SamplePosition(point, out hit, 1.0f, NavMesh.AllAreas)
                && NavMesh.FindClosestEdge(hit.position, out edge, NavMesh.AllAreas) && edge.distance >= safePositionPadding)
            {
                return hit.position;
            }
        }
        return Vector3.negativeInfinity;
    }
}
