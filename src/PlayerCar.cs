/*
 * Player-driven car built on Car, adding a camera that follows at a fixed offset, a floating kill
 * tip, skins stored in SaveManager and vibration feedback. While playing and not dying it drives
 * forward at currentSpeed along its heading, and UI drags turn that heading through DoRotate;
 * other states fall back to the base car's physics. On death in the first arena mode it tweens the
 * camera to a wider fixed view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerCar : Car
{
	Camera ca;

	[Header("积分提示")]
	public GameObject killTipGameObject;

	[Header("相机距离玩家的距离")]
	public float cameraDistance = 40;

	[Header("玩家在竖直方向上的偏移量")]
	public float cameraOffset = -1;
	Vector3 offset;
	IEnumerator hiddenTip;

	protected override void Start()
	{
		base.Start();
		ca = Camera.main;
		safePositionPadding = 2;
		//用相机在x,z轴上的旋转角计算tan值，再乘以相机到玩家的距离
		float distance = Mathf.Tan((90 - ca.transform.rotation.eulerAngles.x) * Mathf.Deg2Rad) * cameraDistance;
		// With a 45° pitch tan(45°) is 1, so the camera sits at height 40 and, with cameraOffset
		// -1, 39 units behind the car on z; that gap becomes offset for LateUpdate.
		ca.transform.position = new Vector3(transform.position.x, cameraDistance, transform.position.z - distance - cameraOffset);
	
		offset = ca.transform.position - transform.position;
		UpdateCarSkin();
	}

	protected override void FixedUpdate()
	{
		// Checks run in priority order: dying first, then the win, then any non-playing state, so
		// a dying car never gets the victory update or the forward drive.
		if (willDie == true)
		{
			//死亡的话，执行对应的行为
			base.FixedUpdate();
		}
		else if (carsController.Victory() == true)
		{
			VictoryUpdate();
		}
		else if (GameManager.Instance.gameState != GameState.GameStatePlaying)
		{
			base.FixedUpdate();
		}
		else if (disableAuto == false)
		{
			//控制角色等速向前
			rb.velocity = Util.GetForceByAngles(transform.rotation.eulerAngles.y, currentSpeed);
		}
		else
		{
			// With disableAuto set, the base car's physics run instead of the fixed forward drive.
			base.FixedUpdate();
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		//把玩家的相机相对位置固定
		if (willDie == false && GameManager.Instance.gameState == GameState.GameStatePlaying)
		{
			ca.transform.position = transform.position + offset;
		}
		
		// The tip takes the camera's pitch and undoes the car's yaw, so it keeps facing the camera
		// as the car turns.
		killTipGameObject.transform.localRotation = Quaternion.Euler(ca.transform.rotation.eulerAngles.x, -transform.rotation.eulerAngles.y, 0);
		float sScale = 0.05F;
		// Dividing by the car's own scale keeps the tip at 0.05 in effect when the car grows or
		// shrinks.
		killTipGameObject.transform.localScale = new Vector3(sScale / transform.localScale.x, sScale / transform.localScale.y, sScale / transform.localScale.z);
	}

	public override void BeginGame()
	{
		base.BeginGame();
		carInfoItem = new CarInfoItem(){
			Name = SaveManager.Instance.playerName,
			Country = GameManager.Instance.PlayerCountryCode,
			isPlayer = true
		};
	}

	protected override void AddScore(int targetKillNumber, Car targetCar)
	{
		base.AddScore(targetKillNumber, targetCar);
		// Stops the hide that is already running, so an older one cannot hide a newer tip early.
		if (hiddenTip != null)
		{
			StopCoroutine(hiddenTip);
		}
		// The first arena mode always shows +1; other modes show the victim's kill number.
		killTipGameObject.GetComponent<TextMesh>().text = "+" + (GameManager.Instance.gameMode == GameMode.GameModeArena1 ? 1 : targetKillNumber);
		killTipGameObject.SetActive(true);
		carsController.killCarInfoList.Add(targetCar.carInfoItem);
		hiddenTip = DelayHiddenTip();
		StartCoroutine(hiddenTip);
	}

	protected override void OnCarCollision(Vector3 collisionPoint, float targetMass)
	{
		base.OnCarCollision(collisionPoint, targetMass);
		if (SaveManager.Instance.disableShake == false){
			NativeBridge.Virbration(100);
		}
	}

	IEnumerator DelayHiddenTip()
	{
		yield return new WaitForSeconds(2f);
		killTipGameObject.SetActive(false);
	}

	public override void CarWillExit()
	{
		base.CarWillExit();
		// The killer's name is kept on the controller, or null when no killer was recorded.
		carsController.killerName = killerCarInfoItem == null ? null : killerCarInfoItem.Name;

		if (SaveManager.Instance.disableShake == false){
			// A 250 vibration, longer than the 100 used for collisions, marks the player's own
			// exit.
			NativeBridge.Virbration(250);
		}
	}

	public void ChangePalyerEmojiSkin(bool next)
	{
		int newSkin = SaveManager.Instance.emojiSkin;
		if (next){
			newSkin += 1;
		}else{
			newSkin -= 1;
		}
		// Skins are numbered from 1 and wrap at both ends: after the last comes 1, and before 1
		// comes the last.
		if (newSkin > carFaceTextures.Length){
			newSkin = 1;
		}else if (newSkin < 1){
			newSkin = carFaceTextures.Length;
		}
		SaveManager.Instance.SaveEmojiSkin(newSkin);
		UpdateCarSkin();
	}

	public void ChangePalyerCarSkin(bool next)
	{
		int newSkin = SaveManager.Instance.playerSkin;
		if (next){
			newSkin += 1;
		}else{
			newSkin -= 1;
		}
		if (newSkin > carBodyTextures.Length){
			newSkin = 1;
		}else if (newSkin < 1){
			newSkin = carBodyTextures.Length;
		}
		SaveManager.Instance.SavePlayerSkin(newSkin);
		UpdateCarSkin();
	}

	public void DoRotate(Vector3 d)
	{
		// A zero y would divide by zero in the next line, so such drags leave the heading as it
		// is.
		if (d.y.Equals(0))
		{
			return;
		}
		float angle = Mathf.Atan(d.x / d.y) * Mathf.Rad2Deg;
		if (d.y < 0)
		{
			// Atan only spans -90° to 90°, so a downward drag adds 180; (1, 1) gives 45° and (1,
			// -1) gives -45 + 180 = 135°.
			angle += 180;
		}
		transform.rotation = Quaternion.Euler(new Vector3(0, angle, 0));
	}

	void UpdateCarSkin(){
		int i = SaveManager.Instance.playerSkin - 1;
		var renderer = carModel.GetComponentInChildren<SkinnedMeshRenderer>();
		// Slot 1 takes the body texture and slot 0 the face, each indexed by the saved 1-based
		// skin minus one; the shared materials themselves are changed.
		renderer.sharedMaterials[1].mainTexture = carBodyTextures[i];
		i = SaveManager.Instance.emojiSkin - 1;
		renderer.sharedMaterials[0].mainTexture = carFaceTextures[i];
	}

	public override void DidDie()
	{
		base.DidDie();
		if (GameManager.Instance.gameMode == GameMode.GameModeArena1){
			float newRotate = 45 + 21;
			int newHeight = 35;
			ca.transform.DORotate(new Vector3(newRotate, 0, 0),1.5f).SetEase(Ease.OutCirc);	
			// The camera tilts to 66° and rises to 35; tan(24°) × 35 is about 15.6, so it ends
			// about 14.6 units behind the world origin on z, not near the car.
			float distance = Mathf.Tan((90 - newRotate) * Mathf.Deg2Rad) * newHeight;
			Vector3 newPosition = new Vector3(0, newHeight, -distance - cameraOffset);
			ca.transform.DOMove(newPosition, 1.5f).SetEase(Ease.OutCirc);
		}
	}
}
