/*
 * Handles a player's combat on the network: melee swings, gun and grenade shots, shotgun cone
 * checks, headshot scaling, and the capsule collider shapes for standing, crouching and swimming.
 * Shoot is the main entry point. It checks the player's state, works out a base power, scales it
 * by hit height in GetBodyDamage, and then either fires through the gear manager, hands off to
 * TryShotgunAttack, or sends a grenade through SendShootRPC. Damage reaches other clients through
 * Photon RPCs (OnShootRPC, OnMeleeRPC, OnShotgunRPC). Each RPC looks up the attacker and victim by
 * view ID and applies TakeDamage, blood effects and points. Melee is split in two: BeginMelee
 * picks attackIndex, and TryMeleeStrike later reads it to get the melee power.
 */
using UnityEngine;
using Photon;

public partial class PlayerNode : Photon.MonoBehaviour
{
	public void BeginMelee()
	{
		// Melee is refused underwater, while down, while the hard melee motion is already playing,
		// or for the local user while in cover.
		if (waterState >= WATERSTATE.WATERUNDER)
			return;

		if (isDown)
			return;

		if (m_idxMotion == (int)MOTION.Rifle_Melee_Hard)
			return;

		if(m_bUser && isInCover)
			return;

		FSM_Move.SendEvent ("toMelee");

		isMeleeActive = true;
		meleeTimer = 0;

		UpdateAnimatorMotion ();
		UpdateMotionEffects ();

		// The integer overload of Random.Range excludes its upper bound, so attackIndex falls in
		// 0..attackVariantCount-1. TryMeleeStrike reads this value later to look up melee power,
		// so it has to be set here first.
		attackIndex = Random.Range(0, attackVariantCount);
		SetWeaponNumber(attackIndex);
	}

	public void TryMeleeStrike()
	{
		// The swing is resolved once, at strike time. isMeleeActive is cleared whether or not
		// anything is hit.
		isMeleeActive = false;
		PlayerNode pNearPlayer = PlayerManager.inst.FindNearbySoldier (this, 2.2f, true);
		
		Debug.Log("pNearPlayer = " + pNearPlayer);
		if (pNearPlayer != null)
		{
			Vector3 pMyPos = this.transform.position;
			Vector3 pLeft = pMyPos + this.transform.right + new Vector3(0, 1, 0);
			Vector3 pRight = pMyPos - this.transform.right + new Vector3(0, 1, 0);
			
			// Three plane side tests, all built from the attacker's position, keep only a target
			// inside a wedge in front of the attacker. The first plane splits front from back. The
			// second and third run through points one unit forward and 1.5 units to either side,
			// giving a wedge about three units wide.
			Plane pPlane = new Plane(pMyPos, pLeft, pRight);
			
			if(true == pPlane.GetSide(pNearPlayer.GetPosition()))
			{
				Vector3 pPoint = pMyPos;
				Vector3 pNextP1 = pPoint + this.transform.forward * 1 - transform.right * 1.5f;
				Vector3 pNextP2 = pNextP1 + new Vector3(0, 1, 0);
				
				Plane pPlane2 = new Plane(pPoint, pNextP1, pNextP2);
				if(false==pPlane2.GetSide(pNearPlayer.GetPosition()))
				{
					Vector3 pNextP3 = pNextP1 + this.transform.right * 3;
					Vector3 pNextP4 = pNextP3 + new Vector3(0, 1, 0);
					
					Plane pPlane3 = new Plane(pPoint, pNextP3, pNextP4);
					if(true==pPlane3.GetSide(pNearPlayer.GetPosition()))
					{
						SpawnBloodFx (pNearPlayer);
					
						// The local hit reaction uses a fixed 50 here. Real damage goes only to
						// other clients through OnMeleeRPC, using the class and attack-specific
						// power.
						pNearPlayer.HandleHit(GetPosition(), 50);
						

						PhotonView pView = pNearPlayer.gameObject.GetComponent<PhotonView>();

						if(photonView.isMine)
						{
							float fPower = UserData.Instance.GetMeleePower((int)m_idxClass, attackIndex);
							Debug.Log("Melee Power = " + fPower);
							// The RPC is sent to Others, so this client never runs OnMeleeRPC for
							// its own swing. Its local feedback is the blood effect and HandleHit
							// above.
							photonView.RPC("OnMeleeRPC", PhotonTargets.Others, photonView.viewID, pView.viewID, fPower);

							if(cameraManager != null)
							{
								cameraManager.OnShootShake(40.0f);
							}
						}
					}
				}
			}
		}
	}
	[PunRPC]
	void OnMeleeRPC( int viewID, int targetID, float fPower )
	{
		// Each lookup below exits silently on a negative ID, an unknown view, or a view without a
		// PlayerNode. A stale or despawned ID therefore just drops the hit.
		if(viewID < 0 )
			return;

		Debug.Log ("OnMeleeRPC = " + viewID + " / " + targetID);


		// view에서 player를 찾아. 총 쏴. 
		PhotonView pView;
		pView = PhotonView.Find (viewID);
		if (pView == null)
			return;
		
		PlayerNode pPlayer = pView.gameObject.GetComponent<PlayerNode> ();
		if (pPlayer == null)
			return;

		if(targetID < 0)
			return;
		
		PhotonView pTargetView;
		pTargetView = PhotonView.Find (targetID);
		
		if(pTargetView == null)
			return;
		
		PlayerNode pHurtPlayer = pTargetView.gameObject.GetComponent<PlayerNode> ();
		if (pHurtPlayer == null)
			return;

		// Damage is applied before the blood effect and the hit reaction, and it uses the power
		// the attacker sent rather than a value computed here.
		pHurtPlayer.TakeDamage (fPower,pPlayer,DAMAGETYPE.MELEE);
		
		SpawnBloodFx (pHurtPlayer);

		pHurtPlayer.HandleHit(pPlayer.GetPosition(), fPower);
	}

	// 이건, 마지막 시선 방향 tr로 물어보는 거임. 
	public bool TryShotgunAttack( float fPower, PlayerNode pAtkPlayer, string sName )
	{
		// fRange does two jobs: it is the search radius for the nearest soldier, and it is the
		// distance used for power falloff further down.
		float fRange = 10.0f;
		PlayerNode pNearPlayer = PlayerManager.inst.FindNearbySoldier (this, fRange, true);

		if (pNearPlayer != null)
		{
			// sniper일경우 벽 체크를 한 번 더 해 주다.
			if(sName =="CoverBox")
			{
				float fD1 = Vector3.Distance(FSM_Gun.transform.position, GetHitPoint());
				float fD2 = Vector3.Distance(FSM_Gun.transform.position, pNearPlayer.GetPosition());
				
				if(fD1 < fD2)
				{
					return false;
				}
			}

			Debug.Log ("OnShotgunAttack = " + fPower);

			Transform tr = FSM_Gun.transform;
			// The wedge's apex is set one unit behind the gun, so a target pressed right against
			// the muzzle still falls inside the planes.
			Vector3 pPoint = tr.position - tr.forward * 1;

			Vector3 pNextP1 = pPoint + tr.right + new Vector3 (0, 1, 0);
			Vector3 pNextP2 = pPoint - tr.right + new Vector3 (0, 1, 0);
			
			Plane pPlane = new Plane (pPoint, pNextP1, pNextP2);
			if (false == pPlane.GetSide (pNearPlayer.GetPosition ()))
				return false;
			
			Debug.Log ("OnShotgunAttack2 = " + fPower);
			
			Vector3 pNextP3 = pPoint + tr.forward * 2 - FSM_Gun.transform.right * 2;
			Vector3 pNextP4 = pNextP3 + new Vector3 (0, 1, 0);
			
			Plane pPlane2 = new Plane (pPoint, pNextP3, pNextP4);
			
			// Unlike the other two tests, this one rejects on true. Together the three tests bound
			// a forward wedge whose sides pass about two units forward and two to either side.
			if (pPlane2.GetSide (pNearPlayer.GetPosition ()))
				return false;
			
			Vector3 pNextP5 = pNextP3 + tr.right * 4;
			Vector3 pNextP6 = pNextP5 + new Vector3 (0, 1, 0);
			
			Plane pPlane3 = new Plane (pPoint, pNextP5, pNextP6);
			Debug.Log ("OnShotgunAttack3 = " + fPower);
			if (false == pPlane3.GetSide (pNearPlayer.GetPosition ()))
				return false;
			
			Debug.Log ("OnShotgunAttack4 = " + fPower);
			
			float dis = (pNearPlayer.GetPosition () - pPoint).magnitude;
			
			Vector3 pFrontP1 = pPoint + tr.forward + tr.up;
			Vector3 pFrontP2 = pPoint + tr.forward - tr.up;
			
			Plane pPlaneFront = new Plane (pPoint, pFrontP1, pFrontP2);
			
			// bFrontDir records which side of the gun's vertical forward plane the target is on.
			// The ray fan below then sweeps toward that side.
			bool bFrontDir = pPlaneFront.GetSide (pNearPlayer.GetPosition ());
			
			Debug.Log ("pPlaneFront= " + bFrontDir);
			
			Vector3 pSPoint = tr.position + tr.forward * 0.5f + tr.up * 0.4f;
			
			bool bHitSuccess = false;
			
			RaycastHit hit;
			
			// Up to ten pairs of rays are cast. Ray ii bends sideways by 0.12*ii. Its partner
			// starts 0.2 lower and also tilts upward by 0.15*ii. The loop stops at the first
			// collider whose GameObject is named "soldier_1".
			for (int ii = 0; ii < 10; ii ++)
			{
				Vector3 fwd = tr.forward;
				
				if (bFrontDir) {
					fwd = fwd + FSM_Gun.transform.right * 0.12f * ii;
				} else {
					fwd = fwd - FSM_Gun.transform.right * 0.12f * ii;
				}
				
				fwd.Normalize ();
				
				if (Physics.Raycast (pSPoint, fwd, out hit, 100)) {
					GameObject pTarget = hit.collider.gameObject;
					string sName2 = pTarget.name;
					
					switch (sName2) {
					case "soldier_1":
						bHitSuccess = true;
						break;
					}
				}
				
				if (bHitSuccess)
					break;
				
				Vector3 pSPoint2 = pSPoint - tr.up * 0.2f;
				
				fwd = fwd + FSM_Gun.transform.up * 0.15f * ii;
				
				fwd.Normalize ();
				
				if (Physics.Raycast (pSPoint2, fwd, out hit, 100)) {
					GameObject pTarget = hit.collider.gameObject;
					string sName2 = pTarget.name;
					
					switch (sName2) {
					case "soldier_1":
						bHitSuccess = true;
						break;
					}
				}
				
				if (bHitSuccess)
					break;
			}
			
			// With aim assist enabled, the raycast result is ignored and the shot counts as a hit.
			if (hasAimAssist) {
				bHitSuccess = true;
			}

			if (false == bHitSuccess)
				return false;

			///-------------------
			if(dis < fRange)
			{
				// Linear falloff with a 2.5x multiplier. With fPower 100 at distance 4: fR = 0.6,
				// so power becomes 150. At distance 8: fR = 0.2, so power becomes 50. The cap of
				// 200 also keeps the result under the 500 that OnShootRPC treats as a grenade.
				float fR = (fRange - dis) / fRange;
				float fAddPower = fPower * fR * 2.5f;
				fPower = fAddPower;

				Debug.Log("fAddPower = " + fAddPower + " / distance : " + dis);

				if(fPower > 200)
					fPower = 200;
			}
			///-------------------
			
			
			
			Debug.Log ("OnShotgunAttack5 = " + fPower + "/" + pAtkPlayer);
			
			int idTarget = -1;
			if (pNearPlayer != null) {
				PhotonView pView = pNearPlayer.gameObject.GetComponent<PhotonView> ();
				idTarget = pView.viewID;
			}

			if (true == photonView.isMine) {
				// The RPC is sent to All with headshot false, so the shooter's own client also
				// runs OnShootRPC and applies the damage. Shoot zeroes its own power after this
				// call, so the gear manager never adds a second hit.
				photonView.RPC ("OnShootRPC", PhotonTargets.All, photonView.viewID, idTarget, fPower, false, GetHitPoint());
			}
			return true;

		}
		return false;
	}

	//---------------------------
	// 원거리 , 폭파 
	//---------------------------
	[PunRPC]
	void OnShotgunRPC( int viewID, int targetID, float fPower )
	{
		// Same lookup chain as OnMeleeRPC, but damage is typed as WEAPON and blood spawns only for
		// positive power.
		if(viewID < 0 )
			return;

		Debug.Log ("OnShotgunRPC = " + viewID + " / " + targetID);
		// view에서 player를 찾아. 총 쏴. 
		PhotonView pView;
		pView = PhotonView.Find (viewID);
		if (pView == null)
			return;
		PlayerNode pPlayer = pView.gameObject.GetComponent<PlayerNode> ();
		if (pPlayer == null)
			return;

		if(targetID < 0)
			return;

		PhotonView pTargetView;
		pTargetView = PhotonView.Find (targetID);

		if(pTargetView == null)
			return;

		PlayerNode pHurtPlayer = pTargetView.gameObject.GetComponent<PlayerNode> ();
		if (pHurtPlayer == null)
			return;

		pHurtPlayer.TakeDamage (fPower,pPlayer,DAMAGETYPE.WEAPON);
		
		if( fPower > 0.0f)
		{
			SpawnBloodFx (pHurtPlayer);
		}
	}

	void StartSpawnProtection()
	{
		// Resets the protection timer and applies the rim shader. If shaderManager is null, only
		// the flag and timer change.
		isSpawnProtected = true;
		
		spawnProtectTimer = 0;
		if (shaderManager != null) {
			shaderManager.ApplyShader (ShaderManager.SHADERTYPE.RIM, false);
		}
	}

	void SetStandingCollider( bool bEnable = true )
	{
		// Direction 1 points the capsule along Y. Standing uses height 2.3 centred at 1.14, and
		// the crouched form shrinks to 1.35 centred at 0.7. If there is no CapsuleCollider,
		// nothing changes.
		CapsuleCollider pCollider = gameObject.GetComponent<CapsuleCollider> ();
		if (pCollider == null)
			return;

		Vector3 pos = pCollider.center;
		if (bEnable) {
			pos.y = 1.14f;
			pCollider.height = 2.3f;
		} else {
			pos.y = 0.7f;
			pCollider.height = 1.35f;
		}
		pCollider.direction = 1;
		pCollider.center = pos;
	}

	void SetSwimCollider (bool bSquat = true)
	{
		CapsuleCollider pCollider = gameObject.GetComponent<CapsuleCollider> ();
		if (pCollider == null)
			return;
		
		Vector3 pos = pCollider.center;
		if (bSquat) {
		    // Direction 2 lays the capsule along Z, for a horizontal swimming body. The false
		    // branch stands it upright again at the same 1.7 height.
		    pCollider.direction = 2;
			pos.y = 0.25f;
			pCollider.height = 1.7f;
		} else {
			pCollider.direction = 1;
			pos.y = 0.85f;
			pCollider.height = 1.7f;
		}
		
		pCollider.center = pos;
	}

	void SetSurfaceSwimCollider( bool bSwim = true )
	{
		// The cached isSurfaceSwimCollider skips repeat calls with the same mode. That cache is
		// updated only after the collider has actually been changed.
		if (isSurfaceSwimCollider == bSwim) // 지금 모드가 같으면 스킵
			return;

		CapsuleCollider pCollider = gameObject.GetComponent<CapsuleCollider> ();
		if (pCollider == null)
			return;
		
		Vector3 pos = pCollider.center;
		if (bSwim) {
			pCollider.direction = 2;
			pos.y = 1.2f;
			pCollider.height = 1.7f;
		} else {
			pCollider.direction = 1;
			pos.y = 0.85f;
			pCollider.height = 1.7f;
		}
		
		pCollider.center = pos;

		isSurfaceSwimCollider = bSwim;

	}

	//---------------------------------------------
	// 최종 파워를 정해본다. HP에 반영하자. 
	//---------------------------------------------
	Vector2 GetBodyDamage( PlayerNode pNearPlayer, float fPower)
	{
		// lastHitPoint is this player's stored hit point. Only its height above the target's feet
		// is used to classify the hit.
		Vector3 pHead = lastHitPoint;

		// 체크를 하자. 
		float dis = pHead.y - pNearPlayer.GetTransform().position.y;
		
		Debug.Log("GetBodyDamage = " + dis);



		bool inCover = false;

		// Any listed cover motion counts as in cover. Other motions use the standing thresholds
		// below.
		switch (pNearPlayer.m_idxMotion) {
		case (int)MOTION.CoverLo_CoverL2CoverR:
		case (int)MOTION.CoverHi_CoverR:
		case (int)MOTION.CoverLo_WalkL:
		case (int)MOTION.CoverHi_AimL:
		case (int)MOTION.CoverLo_AimL:
		case (int)MOTION.CoverHi_CoverL:
		case (int)MOTION.CoverLo_CoverR2AimU:
		case (int)MOTION.CoverLo_AimU2:
		case (int)MOTION.CoverHi_Idle2CoverR:
		case (int)MOTION.CoverLo_WalkR:
		case (int)MOTION.CoverHi_WalkL:
		case (int)MOTION.CoverLo_CoverL:
		case (int)MOTION.CoverLo_CoverR:
		case (int)MOTION.CoverLo_CoverR2CoverL:
		case (int)MOTION.CoverLo_AimR:
		case (int)MOTION.CoverHi_AimR:
		case (int)MOTION.CoverLo_Idle2CoverR:
		case (int)MOTION.CoverHi_CoverR2AimR:
		case (int)MOTION.CoverLo_CoverL2AimU:
		case (int)MOTION.CoverHi_AimL2CoverL:
		case (int)MOTION.CoverHi_AimR2CoverR:
		case (int)MOTION.CoverLo_AimR2CoverR:
		case (int)MOTION.CoverHi_CoverL2CoverR:
		case (int)MOTION.CoverLo_AimL2CoverL:
		case (int)MOTION.CoverLo_AimU2CoverR:
		case (int)MOTION.CoverLo_CoverR2AimR:
		case (int)MOTION.CoverLo_AimU2CoverL:
		case (int)MOTION.CoverHi_CoverL2AimL:
		case (int)MOTION.CoverLo_CoverR2Idle:
		case (int)MOTION.CoverHi_CoverR2CoverL:
		case (int)MOTION.CoverHi_CoverR2Idle:
		case (int)MOTION.CoverLo_AimU:
		case (int)MOTION.CoverLo_CoverL2AimL:
		case (int)MOTION.CoverHi_WalkR:
			inCover = true;			
			break;
		}

		bool bHead = false;
		float addDamage = 0;
		// In cover, a hit 0.87 or higher is a headshot, +50%. Otherwise a hit 1.4 or higher is
		// +50% and one at 0.5 or below is -30%. With power 40 standing: dis 1.5 gives 60 and y=1,
		// dis 0.3 gives 28 and y=0, and dis 1.0 stays at 40.
		if (inCover) {
			if (dis >= 0.87f) {
				addDamage = fPower * 0.5f;
				bHead = true;
			}
				} else {
			if (dis >= 1.4f) {
				addDamage = fPower * 0.5f;
				bHead = true;
			}

			if (dis <= 0.5f) {
				addDamage = -(fPower * 0.3f);
			}
				}
		
		fPower = fPower + addDamage;
		return new Vector2(fPower, (bHead)?1:0);
	}

	//---------------------------
	// 슈팅 을 컨트롤러에게 실행하도록 한다. 
	//---------------------------
	public void Shoot( bool bShoot , bool bExp = false)
	{
		Debug.Log("OnShoot = " + bShoot);
		if (waterState >= WATERSTATE.WATERUNDER)
			return;

		if (! m_bUser) {
			// A non-user player skips every state check and fires with no target and zero power,
			// purely as a visual shot.
			gearManager.FireWeapon(-1, 0, false, false);

			FireWeapon(this, true, true);

			return;
		}

		if (IsDead()) {
			return;
		}

		// 수류탄 쉬프트 
		if(bExp)
		{
			// A grenade throw needs at least one grenade, and in cover it needs the top aim type.
			// A normal shot instead needs the gear to be ready.
			if(grenadeCount <= 0)
				return;

			if(isInCover && aimType!=AIMTYPE.TOP)
				return;
		}
		else
		{
			if (!IsGearReady())
				return;
		}

		if (isReloading || isFiring)
			return;

		if (isSprinting)
			return;

		if (isInCover && !isAiming)
			return;

		if (isDown)
			return;

		if (isSwitchingGear || isHolstering)
			return;
		
		// These motions (down, slide, roll, climb, grenade throw, hard melee) block firing
		// entirely.
		switch (m_idxMotion) {
			case (int)MOTION.Monster_Down_Idle:
			case (int)MOTION.Slide:
			case (int)MOTION.Monster_Down_To_Stand:
			case (int)MOTION.Monster_Hit_To_Down:
			case (int)MOTION.Rolling:
			case (int)MOTION.Rifle_Grenade_Throw_Single3:
			case (int)MOTION.Rifle_Grenade_Throw_Single:
			case (int)MOTION.Climb2m:
			case (int)MOTION.Rifle_Grenade_Throw_Single2:
			case (int)MOTION.Rifle_Melee_Hard:
			return;
		}

		float fPower = gearManager.GetActiveFireDelay ();
		float accPower = gearManager.GetRandomRoll ();

		// Base power is the gear's fire delay value times a random roll, as a percentage. A value
		// of 50 with a roll of 80 gives 40.
		fPower = fPower * accPower * 0.01f;
		
		// 여기서 데미지 적용 해 준다. 
		PlayerNode pNearPlayer = null;

		string sName = string.Empty;

		if (currentTarget != null) {
			sName = currentTarget.name;
			pNearPlayer = currentTarget.GetComponent<PlayerNode> ();
			if(pNearPlayer!=null)
			{
				// A target that is playing a special motion is treated as no target, so it takes
				// no damage.
				if(pNearPlayer.IsPlayingSpecialMotion())
					pNearPlayer = null;
			}
		}
		bool bHeadShot = false;

		if (bExp)
		{
			// Grenades use a fixed power of 500 and no direct target. OnShootRPC uses that value
			// to recognise a grenade.
			fPower = 500;
			pNearPlayer = null;
		}
		else if (pNearPlayer != null)
		{
				Vector2 bodyDamage = GetBodyDamage (pNearPlayer, fPower);

				if(bodyDamage.y > 0.0f)
				{
					bHeadShot = true;
				}
				fPower = bodyDamage.x;
		}

		bool bShotgunHit = false;

		switch(gearManager.GetActiveGearType())
		{
		case GearManager.GEARTYPE.SHOTGUN:
			if(bExp)
			{
				// bomb
				if(cameraManager != null)
				{
					cameraManager.OnExplosssionShake(0.05f, 0.005f);
				}
			}
			else
			{
				bShotgunHit = TryShotgunAttack(fPower, pNearPlayer, sName);
				// The shotgun delivers its damage through the RPC inside TryShotgunAttack. Zeroing
				// power here stops gearManager.FireWeapon from carrying a second damage amount.
				fPower = 0;

				// 카메라 쉐이크 
				if(cameraManager != null)
				{
					cameraManager.OnExplosssionShake(0.1f, 0.1f);
				}
			}
			break;
		case GearManager.GEARTYPE.SNIPER:

			if(cameraManager != null)
			{
				cameraManager.OnExplosssionShake(0.15f, 0.1f);
			}
			break;
		default:
			if(cameraManager != null)
			{
				cameraManager.OnExplosssionShake(0.1f, 0.01f);
			}
			break;
		}

		// A sniper shot always drops the player out of aiming.
		if (gearManager.GetActiveGearType() == GearManager.GEARTYPE.SNIPER && isAiming) {
			SetAim(false, false);
		}

		int viewId = -1;
		if (pNearPlayer != null) {
			PhotonView pView = pNearPlayer.gameObject.GetComponent<PhotonView> ();
			viewId = pView.viewID;
		}

		if (!bExp) {
			gearManager.FireWeapon (viewId, fPower, bHeadShot, bShotgunHit);
		}
		else
		{
			// A grenade skips the gear fire, heat, recoil and animation steps that follow. The
			// count is clamped so it never goes below zero.
			grenadeCount--;
			if(grenadeCount <= 0)
				grenadeCount = 0;

			SendShootRPC(viewId, 500, bHeadShot);
			return ;
		}

		animator.SetBool ("IsShoot", true);

		// Recoil scales with the weapon's range. A range of 30 gives a look kick of ±3
		// horizontally and 0 to 4 upward.
		gearManager.AddHeat (600);
		float fRecoilPower = gearManager.GetActiveRange() * 0.1f;
		ApplyLookInput (new Vector2 (Random.Range (-fRecoilPower, fRecoilPower), Random.Range (0.0f, fRecoilPower+1)));

		if (!gearManager.IsBurstReady ()) {
			FireWeapon(this, false, true);
		}
		switch (gearManager.GetActiveGearType()) {
		case GearManager.GEARTYPE.SHOTGUN:
		case GearManager.GEARTYPE.SNIPER:
			// Shotguns and snipers end the shot at once instead of waiting for the animation to
			// call StopShooting.
			StopShooting();
			break;
		}
	}

	public void SendShootRPC( int viewId, float powerShot, bool headShot )
	{
		// Only the owner of this view broadcasts. The RPC goes to All, so the sender applies the
		// result too.
		if (photonView.isMine) {
			photonView.RPC ("OnShootRPC", PhotonTargets.All, photonView.viewID, viewId, powerShot, headShot, GetHitPoint());

			Debug.Log ("OnSendShoot = " + viewId + "/" + powerShot + "/" + headShot);
		}
	}

	//---------------------------
	// 슈팅 이펙트 
	//---------------------------
	[PunRPC]
	void OnShootRPC(  int viewID, int targetID, float fPower, bool bHeadShot, Vector3 aimPosition)
	{
		if(viewID < 0 )
			return;

		if (gearManager == null) 
			return;

		Debug.Log ("PunRPC = " + viewID + " / " + targetID + " / " + fPower);


		// view에서 player를 찾아. 총 쏴. 
		PhotonView pView;
		pView = PhotonView.Find (viewID);
		if (pView == null)
			return;
		PlayerNode pPlayer = pView.gameObject.GetComponent<PlayerNode> ();

		if (pPlayer == null)
				return;

		// The aim point is stored on every client before the branches, so later hit and grenade
		// logic sees the shooter's aim.
		pPlayer.SetHitPoint (aimPosition);

		// The power value doubles as a tag: 500 or more means a grenade, which is thrown and
		// registered with the player manager instead of doing direct damage.
		if (fPower >= 500) { // 수류탄 
			pPlayer.ThrowGrenade ();
			PlayerManager.inst.AddGrenade (viewID, fPower);
		} else {
			// The last argument is true only when the shooter is not this client's local node.
			FireWeapon (pPlayer, false, PlayerManager.inst.GetLocalNode() != pPlayer);


			if(targetID < 0)
				return;
	

			PhotonView pHurt = PhotonView.Find (targetID);
	
			if(pHurt == null)
				return;
	

			PlayerNode pHurtPlayer = pHurt.gameObject.GetComponent<PlayerNode> ();
			if (pHurtPlayer == null)
				return;

			// The camera shake runs only on the shooter's own object. Sniper shots shake at 30% of
			// the power.
			if (pPlayer == this) {
				switch (gearManager.GetActiveGearType()) {
				case GearManager.GEARTYPE.SHOTGUN:
					if (cameraManager != null) {
						cameraManager.OnShootShake (fPower);
					}
					break;
				case GearManager.GEARTYPE.SNIPER:
					if (cameraManager != null) {
						cameraManager.OnShootShake (fPower * 0.3f);
					}
					break;
				}
			}
			

			// 데미지 처리. 
            // 자기 팀원이 아닐때만 데미지를 준다. 
			if ( ! PlayerManager.inst.CanDamageBetween(pPlayer.actorNr, pHurtPlayer.actorNr))
			{
				// Damage, blood and points run only when CanDamageBetween returns false for the
				// shooter and victim actor numbers.
				pHurtPlayer.TakeDamage (fPower,pPlayer, (bHeadShot)?DAMAGETYPE.HEADSHOT: DAMAGETYPE.WEAPON);
				
				if( fPower > 0.0f)
				{
					SpawnBloodFx (pHurtPlayer);
				}

				PhotonPlayer pUser = PlayerManager.inst.FindNetworkPlayer(pPlayer.actorNr);
				if(pUser != null && pPlayer.photonView.isMine)
				{
                    // Points are 10% of power, truncated: 35 gives 3, and anything under 10 gives
                    // 0 and is skipped. They are granted only on the shooter's owning client, so a
                    // hit is not counted again on other clients.
                    int addPoint = (int)(fPower * 0.1f);
                    if (addPoint > 0)
                    {
                        ItemUtil.AddPoint(pUser, addPoint);
                    }
				}
			}
		}
	}

	//---------------------------
	// 슈팅 이펙트 끝남. animator 에서 에클론 해 버린다. 
	//---------------------------
	public void StopShooting()
	{
		if (!m_bUser)
			return;

		animator.SetBool ("IsShoot", false);

		if (uxPlayer != null) {
			// The burst state is kept while the fire button is still the active button, so a held
			// trigger can keep bursting.
			if(uxPlayer.GetActiveButton()!=UX_Player.GAMEBUTTON.FIRE)
			{
				gearManager.ResetBurstState ();
			}
		}
	}

	//---------------------------
	// 슈팅 이펙트 끝남. animator 에서 에클론 해 버린다. 
	//---------------------------
	public void EndShootAnimation()
	{
		if (!m_bUser)
			return;

		animator.SetBool ("IsShoot", false);
	}

	public void SetCameraZoom(bool bPlay)
	{
		if (soundNode != null) 
		{
			if(bPlay)
				soundNode.PlaySource( 0 );
			else
				soundNode.StopSource( 0 );
		}
	}

	public void SetUnderwater(bool bDive)
	{
		// Acts only when waterState is past WATER in enum order. Diving switches the surface-swim
		// collider off first and then applies the squat swim collider.
		if (waterState <= WATERSTATE.WATER)
			return;
		bool bUnderWater = animator.GetBool("IsUnderWater");
		if( bDive)
		{
			if(! bUnderWater)
			{
				animator.SetBool("IsSwim", false);
				SetSurfaceSwimCollider(false);

				waterState = WATERSTATE.WATERUNDER;
				animator.SetBool("IsUnderWater", true);

				if(isCameraShifting==false)
				{
					// A camera shift starts only if none is already running. Diving sets a start
					// and end offset, while surfacing only starts a shift from the existing
					// values.
					cameraLocalStart = new Vector3(0, 0, 0.2f);
					cameraLocalEnd = cameraLocalStart + new Vector3(0, -1, 0.2f);
					isCameraShifting = true;
				}
			}
			SetSwimCollider(true);
		}
		else
		{
			if(bUnderWater)
			{
				waterState = WATERSTATE.WATER;
				animator.SetBool("IsUnderWater", false);
				
				if(isCameraShifting==false)
				{
					isCameraShifting = true;
				}
			}
			SetSwimCollider(false);
		}
	}

	public void SetSprintHeld( bool bHeld )
	{
		if (isInCover) 
		{
			return;
		}

		// Holding sprint does not sprint at once. It sets a pending flag and rollTimer = 1 to be
		// acted on later. Releasing it stops an active sprint. While in cover, input is ignored
		// both ways.
		if (bHeld) {
			if(!isSprinting)
			{
				isSprintPending = true;
				rollTimer = 1;
			}
		}
		else
		{
			if(isSprinting)
			{
				SetSprint(false);
			}
		}
	}
}
