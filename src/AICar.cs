/*
 * Drives a computer-controlled car over a NavMesh, alternating between wandering to random points
 * and chasing another car that carsController picks. Start reads the chase odds from the player's
 * level and randomises heading, skin, flag, name and lives. FixedUpdate then chooses a destination
 * each physics step, handing control to the base Car while dying, readying, paused or when
 * disableAuto is set. OnCarCollision switches the agent off and may choose a new wander point;
 * FixedUpdate switches it back on. LateUpdate keeps the floating name and flag panel facing the
 * camera at a steady size.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class AICar : Car
{
    [Header("ai行动改变最小时间")]
    public int aiFollowMin = 2;                 //ai行动改变最小时间
    [Header("ai行动改变最大时间")]
    public int aiFollowMax = 5;                 //ai行动改变最大时间
    [Header("ai追随目标的概率")]
    public float aiFollowProbability = 0.2f;    //ai追随目标的概率

    /// <summary>
    /// Negative infinity means no destination yet, and FixedUpdate returns early until BeginGame
    /// assigns a real point.
    /// </summary>
    Vector3 targetPosition = Vector3.negativeInfinity;     //目标位置

    [Header("信息组件")]
    public GameObject infoGameObject;  //信息组件
    [Header("名字组件")]
    public GameObject nameGameObject;   //名字组件
    [Header("国家组件")]
    public GameObject conutryGameObject;    //国家组件
    
    private GameObject target;      //追踪的目标
    private NavMeshAgent navMeshAgent;  //导航组件
    private float aiFollowTime = 0;     //ai追随目标的时间
    private float nextAiFollowTime;     //下次追随的时间
    private AICarMoveType nextAiMoveType;     //下次行动类型

    protected override void Start()
    {
        base.Start();
        
        //ai追随的概率取决于当前等级的追随概率
        CarLevelItem level = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
        // With no level entry, the inspector value of aiFollowProbability stays in force.
        if(level != null)
        {
            aiFollowProbability = level.aiprobability;
        }
        
        //下次ai追随的时间
        nextAiFollowTime = Random.Range(aiFollowMin, aiFollowMax);

        //ai随机朝向
        transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);

        //寻找导航组件
        navMeshAgent = this.gameObject.GetComponent<NavMeshAgent>();

        //随机皮肤
        int bodyIndex = Random.Range(0, carBodyTextures.Length);
        int faceIndex = Random.Range(0, carFaceTextures.Length);
        SkinnedMeshRenderer renderer = carModel.GetComponentInChildren<SkinnedMeshRenderer>();
        // Material slot 1 takes the body texture and slot 0 the face; integer Random.Range
        // excludes the upper bound, so both indices stay within their arrays.
        renderer.materials[1].mainTexture = carBodyTextures[bodyIndex];
        renderer.materials[0].mainTexture = carFaceTextures[faceIndex];

        //国旗判断，同一国家几率同玩家
        SpriteRenderer conutrySpriteRenderer = conutryGameObject.GetComponent<SpriteRenderer>();
        Sprite conutrySprite = null;
        // Random.Range(0, 10) yields 0–9, so the values 5–9 give a 50% chance to try the player's
        // flag.
        if (Random.Range(0, 10) >= 5)
        {
            // Resources.Load returns null when no sprite exists at that path, which makes the next
            // branch fall back to the car's own country.
            conutrySprite = Resources.Load<Sprite>("UI/Guoqi/" + GameManager.Instance.PlayerCountryCode);
        }

        //按随机数处理
        if (conutrySprite == null)
        {
            conutrySprite = Resources.Load<Sprite>("UI/Guoqi/" + carInfoItem.Country);
        } else {
            // Using the player's flag also overwrites the car's recorded country so that the two
            // agree.
            carInfoItem.Country = GameManager.Instance.PlayerCountryCode;
        }

        conutrySpriteRenderer.sprite = conutrySprite;

        //名字
        TextMesh nameText = nameGameObject.GetComponent<TextMesh>();
        nameText.text = carInfoItem.Name;

        //随机复活
        leftLife = Random.Range(0, 100) < GameConfig.aiRevive * 100 ? 2 : 1;
    }

    public override void BeginGame()
    {
        base.BeginGame();

        // Sets the first real destination, which clears the negative infinity marker that blocks
        // navigation.
        targetPosition = RandomPointFromNavMesh(transform.position, 1);
    }

    protected override void FixedUpdate()
    {
        //如果自己死了 使用基础的就好了
        if (this.willDie)
        {
            base.FixedUpdate();
            return;
        }

        //如果是1v1 竞技结束后不能动
        if (GameManager.Instance.gameMode == GameMode.GameModeArena1 && GameManager.Instance.timeUp)
        {
            // After arena time runs out, the agent stays off and the velocity is zeroed every
            // step, and the base movement is skipped.
            this.navMeshAgent.enabled = false;

            this.rb.velocity = Vector3.zero;

            return;
        }
        
        //如果状态是准备中或者暂停中，停止导航
        if (GameManager.Instance.gameState == GameState.GameStateReadying || GameManager.Instance.gameState == GameState.GameStatePause)
        {
            base.FixedUpdate();
            
            navMeshAgent.enabled = false;

            return;
        }

        //游戏结束
        if (carsController.cars.Count == 1)
        {
            // Only one car remains in the list, so navigation stops and the victory behaviour runs
            // instead.
            navMeshAgent.enabled = false;
            VictoryUpdate();
            
            return;
        }

        if (disableAuto)
        {
            base.FixedUpdate();
            return;
        }

        if (targetPosition.Equals(Vector3.negativeInfinity))
        {
            Debug.Log("target invail!!!");
            
            return;
        }

        if (!navMeshAgent.enabled)
        {
            navMeshAgent.enabled = true;

            // These are set only when the agent is re-enabled, because OnCarCollision zeroes them;
            // 16 × 50 gives 800.
            navMeshAgent.acceleration = 16 * 50;
            navMeshAgent.angularSpeed = 16 * 50;
        }

        navMeshAgent.speed = currentSpeed;
        
        //普通追近处理
        if (pathComplete() || (nextAiMoveType == AICarMoveType.AICarMoveTypeFollow && target != null && aiFollowTime >= nextAiFollowTime))
        {
            // A new choice is made on arrival or after a chase lasts nextAiFollowTime seconds.
            // With a probability of 0.2, the rolls 0–19 of 0–99 chase, which is a 20% chance. The
            // default chase time is a whole number from 2 to 4.
            aiFollowTime = 0;

            //是否追近目标
            nextAiMoveType = Random.Range(0, 100) < aiFollowProbability * 100 ? AICarMoveType.AICarMoveTypeFollow : AICarMoveType.AICarMoveTypeWander;

            //追随目标
            if (nextAiMoveType == AICarMoveType.AICarMoveTypeFollow)
            {
                //获取其他装备，且不是自己装备
                target = carsController.getOtherTarget(gameObject);

                //追近时间
                nextAiFollowTime = Random.Range(aiFollowMin, aiFollowMax);
            }
            else {//自由ai行动
                //寻找新目标
                targetPosition = RandomPointFromNavMesh(transform.position, 1);
            }
        }

        //当前车辆数，小于3的话，需要进行追进
        if (nextAiMoveType != AICarMoveType.AICarMoveTypeFollow && carsController.LiveCarCount() <= 3)
        {
            // With three or fewer live cars, a wandering car is forced to chase whenever it lacks
            // a target or its target is dying.
            if (target == null || target.GetComponent<Car>().GetWillDie())
            {
                aiFollowTime = 0;
                
                //获取其他装备，且不是自己装备
                target = carsController.getOtherTarget(gameObject);

                //修改下次追近处理
                nextAiMoveType = AICarMoveType.AICarMoveTypeFollow;
            }
        }

        //追近目标不为空
        if (nextAiMoveType == AICarMoveType.AICarMoveTypeFollow && target != null)
        {
            // A dying target leaves the last known position as the destination, but the chase
            // clock keeps running, so the chase still ends on time.
            if (!target.GetComponent<Car>().GetWillDie())
            {
                targetPosition = target.transform.position;
            }

            //追近时间累加
            aiFollowTime += Time.deltaTime;
        }

        //设置寻路新地点
        navMeshAgent.SetDestination(targetPosition);
    }

    protected override void LateUpdate()
    {
        //父类计算
        base.LateUpdate();

        //名字国籍位置方向对应
        infoGameObject.transform.localRotation = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x, 
        -transform.rotation.eulerAngles.y, 0);
        // Dividing 0.5 by the car's scale keeps the panel's world size fixed; for example, a scale
        // of 2 gives a local scale of 0.25. The rotation cancels the car's yaw and copies the
        // camera's pitch.
        infoGameObject.transform.localScale = new Vector3(0.5f / transform.localScale.x, 0.5f / transform.localScale.y, 0.5f / transform.localScale.z);
        // The height grows with scale: a scale of 1.5 gives (1.5 − 0.5) × 2.8 = 2.8.
        infoGameObject.transform.localPosition = new Vector3(0, (transform.localScale.x - 0.5f) * 2.8f, 0);
    }

    protected override void OnCarCollision(Vector3 collisionPoint, float targetMass)
    {
        //碰撞到目标之后，停止导航
        navMeshAgent.speed = 0;
        // The agent stays off until FixedUpdate reaches the navigation code again and restores its
        // acceleration and turning.
        navMeshAgent.acceleration = 0;
        navMeshAgent.angularSpeed = 0;
        navMeshAgent.enabled = false;

        //父类先处理
        base.OnCarCollision(collisionPoint, targetMass);

        //目标置空
        target = null;

        //如果碰撞情况满足，则产生碰撞特效
        if (carsController.CollisionEF(collisionPoint))
        {
            // The spawned effect is destroyed after one second.
            Object.Destroy(GameObject.Instantiate(collisionPrefab, collisionPoint, Quaternion.identity), 1.0f);
        }

        //如果大于对方，继续前进
        if (this.rb.mass > targetMass)
        {
            // A heavier car keeps its current destination, and only its target is cleared.
            return;
        }
        
        //只剩2辆车且玩家存活时不改变目标
        if (!(carsController.cars.Count == 2 && carsController.PlayerIsLive()))
        {
            //几率4/10
            if(Random.Range(0, 10) > 5)
            {
                //如果小于或者等于，重新设置一个随机方格
                targetPosition = RandomPointFromNavMesh(transform.position, 1);
            }
        }
    }

    public override void CarWillExit()
    {
        base.CarWillExit();

        navMeshAgent.enabled = false;

        //信息设置不可用
        infoGameObject.SetActive(false);
    }

    public override void Revive()
    {
        base.Revive();

        infoGameObject.SetActive(true);
    }

    //判断是否与目的地相近
    private bool pathComplete()
    {
        float d = navMeshAgent.remainingDistance;
        // Infinity means the distance is unknown. Requiring d > 0 means an exact zero never counts
        // as arrival, and partial paths never count.
        if (d != Mathf.Infinity && navMeshAgent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete && d > 0f && d < 0.5f)
        {
            return true;
        }
        return false;
    }
}
