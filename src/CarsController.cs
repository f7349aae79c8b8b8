/*
 * Keeps the roster of cars in a match and answers questions about it: which cars are live, whether
 * the match is over or won, and a random opponent for a given car. While a round runs, each frame
 * shrinks the map box toward a minimum scale and switches the local nav mesh's dynamic rebuilding
 * on while it shrinks. In the first arena mode it also counts the shared left time down once a
 * second. CarDie either revives a car or removes and destroys it, and GameBegin starts every car
 * and releases the computer cars after short random delays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

public class CarsController : MonoBehaviour
{
	[HideInInspector]
	public  List<GameObject> cars = new List<GameObject>();
	[HideInInspector]
	public GameObject playerCar;
	[HideInInspector]
	public List<CarInfoItem> carInfoList = new List<CarInfoItem>();

	/// <summary>
	/// Last effect time for each exact collision point; the same point is allowed another effect
	/// only after more than 500 ms.
	/// </summary>
	Dictionary<Vector3, DateTime> collisionEFTime = new Dictionary<Vector3, DateTime>();
	[HideInInspector]
	public List<CarInfoItem> killCarInfoList = new List<CarInfoItem>();
	[HideInInspector]
	public string killerName;
	private LocalNavMeshBuilder localNavMesh;
	public GameObject mapBox;
  	private Vector3 originMapScale;
	float timeAdd = 0;
	// Start is called before the first frame update
	void Start()
	{
		localNavMesh = mapBox.transform.GetComponentInChildren<LocalNavMeshBuilder>();
		originMapScale = mapBox.transform.localScale;
	}

	// Update is called once per frame
	void Update()
	{	
		if (GameManager.Instance.gameState != GameState.GameStateReadying && GameManager.Instance.gameState != GameState.GameStateRewardAd && GameManager.Instance.gameState != GameState.GameStateWaiting && GameManager.Instance.timeUp == false){
			Vector3 currentScale = mapBox.transform.localScale;
			// Both x and z lose mapScaleRate times their original size per second, so a rate of
			// 0.1 takes away a tenth of the starting size each second; shrinking continues while
			// either axis is above its minimum and at least two cars remain.
			if (cars.Count > 1 && (currentScale.x > originMapScale.x * GameManager.Instance.mapMinScale.x || currentScale.z > originMapScale.z * GameManager.Instance.mapMinScale.z)){
				mapBox.transform.localScale = new Vector3(currentScale.x - Time.deltaTime * originMapScale.x * GameManager.Instance.mapScaleRate, currentScale.y, currentScale.z - Time.deltaTime * originMapScale.z * GameManager.Instance.mapScaleRate);
				localNavMesh.disableDymicNavMesh = false;
			}else{
				localNavMesh.disableDymicNavMesh = true;
			}
		
			if (cars.Count > 1 && GameManager.Instance.gameMode == GameMode.GameModeArena1){
				// Time builds up until a full second has passed, then one is taken off leftTime
				// and the counter restarts at zero; timeUp turns true only when leftTime lands
				// exactly on 0.
				timeAdd += Time.deltaTime;
				if (timeAdd >= 1){
					GameManager.Instance.leftTime -= 1;
					GameManager.Instance.timeUp = GameManager.Instance.leftTime == 0;
					timeAdd = 0;
				}
			}
		}
	}

	public GameObject getOtherTarget(GameObject thisGameObject)
	{
		GameObject target = thisGameObject;
		List<GameObject> l = LiveCar();
		if (l.Count > 1)
		{
			// 至少有两个车时，才会取到不同的对象
			while (target == thisGameObject)
			{
				int i = UnityEngine.Random.Range(0, l.Count);
				target = l[i];
			}
		}else{
			// With fewer than two live cars there is no opponent to pick, so null is returned.
			return null;
		}
		return target;
	}

	List<GameObject> LiveCar()
	{
		List<GameObject> l = new List<GameObject>();
		for (int i = 0; i < cars.Count; i++)
		{
			GameObject g = cars[i];
			if (IsCarLive(g))
			{
				l.Add(g);
			}
		}
		return l;
	}

	public int LiveCarCount()
	{
		int result = 0;
		for (int i = 0; i < cars.Count; i++)
		{
			GameObject g = cars[i];
			if (IsCarLive(g))
			{
				result += 1;
			}
		}
		return result;
	}

	public bool CollisionEF(Vector3 collisionPoint)
	{
		DateTime dateTime = DateTime.Now;
		if (!collisionEFTime.ContainsKey(collisionPoint))
		{
			collisionEFTime[collisionPoint] = dateTime;
			return true;
		}
		TimeSpan nowTime = new TimeSpan(dateTime.Ticks);
		DateTime lastTime = collisionEFTime[collisionPoint];
		TimeSpan lastTS = new TimeSpan(lastTime.Ticks);
		var dsec = nowTime.Subtract(lastTS).Duration();
		if (dsec.TotalMilliseconds > 500)
		{ //大于
			collisionEFTime[collisionPoint] = dateTime;
			return true;
		}
		else
		{ //小于
			return false;
		}
	}

	public void CarDie(GameObject gameObject)
	{
		var car = gameObject.GetComponent<Car>();
		// In the first arena mode a car with more than one life left is revived and stays in the
		// list.
		if (GameManager.Instance.gameMode == GameMode.GameModeArena1 && car.leftLife > 1){
			car.Revive();
			return;
		}
		gameObject.GetComponent<Car>().DidDie();
		// The car leaves the roster at once, so counts and GameOver already see it gone, while its
		// object lives another 0.8 s before it is destroyed.
		int i = cars.IndexOf(gameObject);
		cars.RemoveAt(i);
		UnityEngine.GameObject.Destroy(gameObject, 0.8f);
	}

	bool IsCarLive(GameObject g)
	{
		// A car counts as live only when its object still exists and its Car is not marked to die.
		if (g == null)
		{
			return false;
		}
		else
		{
			return !g.GetComponent<Car>().GetWillDie();
		}
	}

	public bool PlayerIsLive()
	{
		return IsCarLive(playerCar);
	}

	public void GameBegin()
	{
		localNavMesh.disableDymicNavMesh = false;
		carInfoList = new List<CarInfoItem>();
		for (int i = 0; i < cars.Count; i++)
		{
			GameObject car = cars[i];
			Car c = car.GetComponent<Car>();
			c.BeginGame();
			if (car != playerCar)
			{
				// Integer Random.Range excludes 20, so each computer car waits 0.0 to 1.9 s in
				// tenths before it is activated; the player car is not activated here.
				int time = UnityEngine.Random.Range(0, 20);
				StartCoroutine(ExecuteAfterTime(car, time / 10f));
			}
			carInfoList.Add(c.carInfoItem);
		}
	}

	IEnumerator ExecuteAfterTime(GameObject car, float time)
	{
		yield return new WaitForSeconds(time);
		car.SetActive(true);
	}

	public bool GameOver()
	{
		if (GameManager.Instance.gameMode == GameMode.GameModeArena1){
			// A match ends when the player car is gone or one car is left, and the first arena
			// mode adds the timer running out.
			return playerCar == null || cars.Count == 1 || GameManager.Instance.timeUp;
		}
		return playerCar == null || cars.Count == 1;
	}

	public bool Victory()
	{
		// A win needs the player to be live while only one car remains in the list.
		return PlayerIsLive() && cars.Count == 1;
	}

	public int PlayerLeftLife()
	{
		if (playerCar != null)
		{
			return playerCar.GetComponent<Car>().leftLife;
		}
		else
		{
			return 0;
		}
	}

	public void SetPlayerLeftLife(int life)
	{
		playerCar.GetComponent<Car>().leftLife = life;
	}

	public void DebugVictory()
	{
		for (int i = 0; i < cars.Count; i++)
		{
			GameObject g = cars[i];
			Car car = g.GetComponent<Car>();
			// Each other car not already dying is sent out through CarWillExit.
			if (!car.GetWillDie() && g != playerCar)
			{
				car.CarWillExit();
			}
		}
	}
}
