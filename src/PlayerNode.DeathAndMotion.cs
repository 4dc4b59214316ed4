/*
 * Handles the player's death, crouch toggling, motion-state tracking, ragdoll force and
 * weapon-fire effects. Die picks a death pose, clears aim, cover, down, water, sprint and slide
 * state, and plays the Death animation. For the user, Die also shakes the camera, lets the owning
 * client broadcast OnDeathRPC, and starts the survival loss or fail countdown. OnDeathRPC turns
 * the received view IDs back into PlayerNodes and runs Die on the receiving copy. Each FixedUpdate
 * pins cover, pushes a sliding user, then refreshes m_idxMotion: directly from the animator for
 * the user, or through UpdateMotionEffects for other copies. Die, ToggleCrouch, SetMotionSpeed and
 * FireWeapon all read that hash.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public partial class PlayerNode : Photon.MonoBehaviour {
	/// <summary>
	/// The values are sent as plain ints through OnDeathRPC, so reordering members changes what
	/// other clients decode.
	/// </summary>
	public enum DAMAGETYPE{
		WEAPON = 0,
		HEADSHOT,		
		MELEE,
		GRENADE,
		DROWN,
		SYSTEM,
		MAX,
	};
	public enum ANISTATE{
		NONE = 0,
		COVER_R,
		COVER_L,
		FINISH,
		MAX,
	}
	public enum AIMTYPE{
		NONE = 0,
		TOP,
		SIDE,
		MAX,
	};
	public enum CLASSTYPE
	{
		ASSAULT = 0,
		ENGINEER,
		RECON,
		MAX
	}
	/// <summary>
	/// objAttPlayer must be non-null, since its weapon number, position and gear model are read.
	/// With no animator the method returns before isDead is set, so the player is not marked dead.
	/// </summary>
	public void Die( PlayerNode objAttPlayer, int hitType, DAMAGETYPE daType){		
		bool bKillCam = false;				
		if( animator == null )
			return;

		// Integer Random.Range excludes the upper bound, so the default death pose is 0 to 5.
		// Later checks overwrite it in order (melee, headshot, cover or entering cover, down,
		// underwater), so the last matching rule wins.
		int idxDeath = Random.Range(0, 6);

		// Melee with weapon number 0 gives pose 6, and numbers 1 or 3 give pose 4. Any other
		// number keeps the random pose, unless a later rule replaces it.
		if(  daType == DAMAGETYPE.MELEE ){
			switch( objAttPlayer.GetWeaponNumber() ){
			case 0:
				idxDeath = 6;
				break;
			case 1:
			case 3:
				idxDeath = 4;
				break;
			}
		}
		Debug.Log( objAttPlayer.GetWeaponNumber() + "=>" + idxDeath + "/"+daType );
		if( daType == DAMAGETYPE.HEADSHOT ){
			idxDeath = 2;
		}
		// Any hit type above 1 asks for the kill cam. Cover, being down, height and one motion
		// state can also turn it on.
		if( hitType > 1 ){
			bKillCam = true;
		}		
		if( isAiming ){
			SetAim( false, true );
		}
		// Only the user leaves cover through SetCover; other copies just take pose 5 and the kill
		// cam. The entering-cover flags are then cleared, so the cover move and camera lerp stop.
		if( isInCover || isEnteringCover ){
			if( m_bUser ){
				SetCover(false, true);
			}
			bKillCam = true;
			idxDeath = 5;
		}
		if( isEnteringCover ){
			isEnteringCover = false;
			isCameraLerping = false;
			coverMoveTimer = 0;
		}
		if( isDown ){
			if( m_bUser ){
				SetDown(false, true);
			}
			bKillCam = true;
			idxDeath = 5;
		}
		// Any water state ordered at or after WATERUNDER gives pose 7. The camera runs from
		// (0,0,0.2) to (0,-1,0.4), and the water animator flags are cleared so they cannot pull
		// the animator out of Death.
		if( waterState >= WATERSTATE.WATERUNDER ){
			idxDeath = 7;			
			cameraLocalStart = new Vector3(0.0f, 0.0f, 0.2f);			
			cameraLocalEnd = cameraLocalStart + new Vector3(0, -1,0.2f);		
			if( animator != null ){
				animator.SetBool("IsFall", false);
				animator.SetBool("IsWater", false);
				animator.SetBool("IsUnderWater", false);
			}
		}
		if( isSprinting ){
			SetSprint(false);
		}
		if( isSliding ){
			isSliding = false;
			slideTimer = 0;
		}
		// A world height of 1.5 or more, for example falling from a ledge, also forces the kill
		// cam.
		if( transform.position.y >= 1.5f ){
			bKillCam = true;
		}		
		switch( m_idxMotion ){
		case (int)MOTION.Monster_Down_Idle:
			bKillCam = true;
			break;
		}
		// Zeroing moveInput stops further movement input. Layer 1 is weighted to 0 so it cannot
		// override the death clip, and a zero-length CrossFade switches to Death at once with
		// DeathType selecting the pose.
		FaceTowards( objAttPlayer.GetPosition() );
		moveInput = Vector2.zero;
		if( animator != null ){
			animator.speed = 1.0f;
			animator.SetLayerWeight(1, 0);
			animator.SetFloat("DeathType", idxDeath );	
			animator.CrossFade("Death",0);
		}
		Debug.Log("OnDeath! = " + bKillCam );
		if( m_bUser ){
			if( cameraManager != null ){
				CameraManager.BROKENTYPE shaketype = CameraManager.BROKENTYPE.MEDIUM;
				// hitType 0 gives a small shake and 2 a high one. Every other value, including 1
				// and anything above 2, keeps the medium default.
				switch( hitType ){
				case 0:
					shaketype = CameraManager.BROKENTYPE.SMALL;
					break;
				case 2:
					shaketype = CameraManager.BROKENTYPE.HIGH;
					break;
				}
				cameraManager.SetBroken(true, shaketype);
			}
			// Only the owning client broadcasts, so the death is sent once. If the attacker has no
			// PhotonView its ID stays -1, and receivers drop the RPC when PhotonView.Find returns
			// nothing.
			if( photonView.isMine == true ){
				int attackerViewID = -1;
				PhotonView attackerView = objAttPlayer.gameObject.GetComponent<PhotonView>();
				if( attackerView != null )
					attackerViewID = attackerView.viewID;
				photonView.RPC ("OnDeathRPC", PhotonTargets.Others, photonView.viewID, attackerViewID, hitType, (int)daType);
				PhotonPlayer info = PlayerManager.inst.FindNetworkPlayer(photonView.ownerId);
				if( info != null ){					
					ItemUtil.AddDeath( info, 1 );
				}
			}
			Debug.Log("SendDeathRPC = " + photonView.viewID );
			// In survival mode a user death ends the game as a loss; other modes start the fail
			// countdown.
			if( GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.SURVIVAL ){
				GameState.Instance.OnGameResult (false );
			}else{
				GameState.Instance.StartFailCountdown();
			}
			SetGrayScaleEnabled(true);
		}
		// isDead, the kill feed and the rank update run on every copy that reaches this point,
		// whether it was the local user or a copy driven by OnDeathRPC.
		isDead = true;	
		GameState.Instance.AddKillFeed( objAttPlayer, this, daType, objAttPlayer.GetGearModelId() );
		PlayerManager.inst.UpdatePlayerRank ();
	}		
	[PunRPC]	
	void OnDeathRPC( int viewID, int ActorViewID, int hitType, int type ){
		if( viewID < 0 )
			return;
		if( viewID != photonView.viewID )
			return;
		Debug.Log("OnDeathRPC = " + viewID );
		PhotonView targetView = PhotonView.Find( viewID );
		if (targetView == null)
			return;
		PlayerNode pTarget = targetView.gameObject.GetComponent<PlayerNode> ();
		if (pTarget == null)
			return;
		PhotonView actorView = PhotonView.Find( ActorViewID );
		if (actorView == null)
			return;
		PlayerNode pActor = actorView.gameObject.GetComponent<PlayerNode> ();
		if (pActor == null)
			return;
		DAMAGETYPE daType = DAMAGETYPE.WEAPON;
		switch( type )
		{
		case (int)DAMAGETYPE.HEADSHOT:
			daType = DAMAGETYPE.HEADSHOT;
			break;
		case (int)DAMAGETYPE.MELEE:
			daType = DAMAGETYPE.MELEE;
			break;
		case (int)DAMAGETYPE.GRENADE:
			daType = DAMAGETYPE.GRENADE;
			break;
		case (int)DAMAGETYPE.DROWN:
			daType = DAMAGETYPE.DROWN;
			break;
		}
		pTarget.Die( pActor, hitType, daType );		
	}
	/// <summary>
	/// Without a VR camera nothing changes. Otherwise movement is locked and recoil recovery is
	/// reset to zero.
	/// </summary>
	public void ResetVrState(){
		if( m_VRCamera == null )
			return;
		isMovementLocked = true;
		recoilRecovery = 0;		
	}
	/// <summary>
	/// Toggling is refused in cover, while sprinting, and during the down or vault motions read
	/// from m_idxMotion, so isCrouched stays unchanged there.
	/// </summary>
	public void ToggleCrouch(){
		if( isInCover )
			return;
		if( isSprinting )
			return;	
		switch( m_idxMotion ){
		case (int)MOTION.Monster_Down_Idle:
		case (int)MOTION.Rifle_Vault_1m:
		case (int)MOTION.Monster_Down_To_Stand:
		case (int)MOTION.Monster_Hit_To_Down:
			return;
		}
		isCrouched = !isCrouched;

		// Going into a crouch, layer 8 replaces layer 1 and the standing collider is turned off,
		// with crouchBlend starting at 0. Standing up reverses the weights and collider and starts
		// crouchBlend at 1.
		if( isCrouched ){	
			animator.SetBool("IsCrouch", true);
			animator.CrossFade("Rifle_Idle2Crouch", 0);
			animator.SetLayerWeight(1, 0);
			animator.SetLayerWeight(8, 1);
			SetStandingCollider(false);
			isCrouchBlending = true;
			crouchBlend = 0;
		}else{
			animator.SetBool("IsCrouch", false);
			animator.SetLayerWeight(1, 1);
			animator.SetLayerWeight(8, 0);
			SetStandingCollider(true);
			isCrouchBlending = true;
			crouchBlend = 1;		
		}
	}
	public string GetPlayerName(){
		return nickName;
	}
	public int GetWeaponSlot(){
		return burstCount;
	}
	public int GetGrenadeCount(){
		return grenadeCount;
	}
	public bool IsAutoShoot(){
		return isAutoShoot;
	}
	public bool IsReloading(){
		return isReloading;
	}
	public bool IsThrowingGrenade(){
		return isThrowingGrenade;
	}
	public bool IsDead(){
		return isDead;
	}
	/// <summary>
	/// Only KB_HighKO_R counts as a special motion.
	/// </summary>
	public bool IsPlayingSpecialMotion(){
		if( m_idxMotion == (int)MOTION.KB_HighKO_R )
			return true;
		return false;
	}
	/// <summary>
	/// In the surface WATER state the player counts as under water only below y = -1.7. WATERUNDER
	/// always counts. Any other state returns false, including states ordered after WATERUNDER that
	/// Die's &gt;= check would accept.
	/// </summary>
	public bool IsUnderWater(){
		if( waterState == WATERSTATE.WATER ){			
			if( transform.position.y < -1.7f ){
				return true;
			}
		}
		if( waterState == WATERSTATE.WATERUNDER )
			return true;
		return false;
	}
	public bool HasAimAssist () {
		return hasAimAssist;
	}
	public string GetTargetName(){
		return targetName;
	}
	/// <summary>
	/// Both ratios assume a 0-100 scale and are not clamped, so HP 75 gives 0.75 and HP 130 gives
	/// 1.3.
	/// </summary>
	public float GetHealthRatio(){
		return m_fHP / 100.0f;
	}	
	public float GetHeartRatio(){	
		return m_fHeart / 100.0f;
	}	
	/// <summary>
	/// The class is always stored, but gearManager is looked up again on every call. Gear changes
	/// only when a GearManager exists; then the first gear is activated, and ammo is required only
	/// for the user.
	/// </summary>
	public void SetClass( CLASSTYPE idxClass ){
		m_idxClass = idxClass;		
		gearManager = gameObject.GetComponent<GearManager> ();
		if (gearManager != null) {
			PhotonPlayer info = PlayerManager.inst.FindNetworkPlayer(photonView.ownerId);
			if( info != null ){
				// The loadout is equipped only when the owner's PhotonPlayer is found. Otherwise the
				// class is stored but no gear changes.
				gearManager.EquipClassLoadout (m_idxClass, ItemUtil.GetSelectedItem( info ), ItemUtil.GetGrenade( info ) );		
				gearManager.SetActiveGear (0);			
				gearManager.SetAmmoRequired ( m_bUser );
			}
		}
	}
	/// <summary>
	/// The user's motion comes straight from the animator. Other copies go through
	/// UpdateMotionEffects, which also fires shots and swaps colliders.
	/// </summary>
	void UpdateMotion(){		
		if( m_bUser ){			
			UpdateAnimatorMotion();		
		}else{
			UpdateMotionEffects ();
		}
	}

	void FixedUpdate () {

		// The player stays pinned to the cover point only while idle in cover. Aiming, a pending
		// aim change or entering cover frees them.
		if( isInCover && !isEnteringCover && currentCover != null && !isAiming && !aimDirty)
		{					
			transform.position = currentCover.GetCoverPosition();						
		}
		// A sliding user moves 0.03 units along local forward each physics step, which is 1.5
		// units per second at a 0.02 s step.
		if( m_bUser && isSliding ){
			transform.Translate(new Vector3(0, 0, 0.03f));
		}
		// Motion is refreshed before the sound node handles its event, so sounds key off this
		// step's motion hash.
		UpdateMotion ();
		if( soundNode != null ){
			soundNode.HandleEvent( m_idxMotion );
		}	
	}
	/// <summary>
	/// The push points away from vPosition. A heavy hit (idxDamage &gt; 1) with direction (1,0,0)
	/// gives (10000,20000,0), and a light hit gives (10000,2000,0). If vPosition equals the
	/// player's position the direction is zero, leaving a straight upward push.
	/// </summary>
	public void SetRagdoll(bool ragdoll, Vector3 vPosition, int idxDamage = 1){
		if (ragdoll) {
			if (animator != null)
				animator.enabled = false;			
			Vector3 forceVector = ((GetPosition () - vPosition).normalized);
			forceVector.Normalize ();				
			if( idxDamage > 1 ){
				forceVector = ( Vector3.up + (forceVector * 0.5f) ) * 20000;
			}else{
				Debug.Log("OnRagdoll = " + forceVector );
				forceVector.y += 0.2f;
				forceVector *= 10000;	
			}
			Rigidbody body = GetComponent<Rigidbody>();
			if( body != null )
				body.AddForce( forceVector );
			m_bRagdoll = true;
		}else{
			if (animator != null)
				animator.enabled = true;
			m_bRagdoll = false;
		}
	}	
	void LogHealth(){		
		float prevHP = m_fHP;
	}
	/// <summary>
	/// Copies the layer-0 state hash each physics step. MOTION values are compared against it as
	/// ints.
	/// </summary>
	void UpdateAnimatorMotion(){
		if (animator == null)
			return;		
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);	
		m_idxMotion = stateInfo.nameHash;
	}
	/// <summary>
	/// The early return means speeds change only when the state changes. The method also records
	/// the new hash in m_idxMotion.
	/// </summary>
	void SetMotionSpeed(int idxMotionHash){		
		if (idxMotionHash == m_idxMotion)
			return;		
		switch( idxMotionHash ){
		case (int)MOTION.Rolling:
			animator.speed = 0.9f;
			break;
		case (int)MOTION.Rifle_Idle:
			animator.speed = 1.0f;
			break;
		case (int)MOTION.CoverLo_Idle2CoverL:
		case (int)MOTION.CoverHi_Idle2CoverL:
		case (int)MOTION.CoverHi_CoverL2Idle:
		case (int)MOTION.CoverHi_Idle2CoverR:
		case (int)MOTION.CoverLo_Idle2CoverR:
		case (int)MOTION.CoverLo_CoverR2Idle:
		case (int)MOTION.CoverHi_CoverR2Idle:
			animator.speed = 2.5f;
			break;
		case (int)MOTION.CoverHi_CoverL2Idle_Left:
		case (int)MOTION.CoverLo_CoverR2Idle_Right:
		case (int)MOTION.CoverLo_CoverL2Idle_Left:
		case (int)MOTION.CoverHi_CoverR2Idle_Right:
			animator.speed = 2;
			break;
		case (int)MOTION.CoverHi_WalkR:
		case (int)MOTION.CoverLo_CoverL2CoverR:
		case (int)MOTION.CoverHi_CoverR:
		case (int)MOTION.CoverLo_WalkL:
		case (int)MOTION.CoverHi_AimL:
		case (int)MOTION.CoverLo_AimL:
		case (int)MOTION.CoverHi_CoverL:
		case (int)MOTION.CoverLo_CoverR2AimU:
		case (int)MOTION.CoverLo_AimU2:
		case (int)MOTION.CoverLo_WalkR:
		case (int)MOTION.CoverHi_WalkL:
		case (int)MOTION.CoverLo_CoverL:
		case (int)MOTION.CoverLo_CoverR:
		case (int)MOTION.CoverLo_CoverR2CoverL:
		case (int)MOTION.CoverLo_AimR:
		case (int)MOTION.CoverHi_AimR:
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
		case (int)MOTION.CoverHi_CoverR2CoverL:
		case (int)MOTION.CoverLo_AimU:
		case (int)MOTION.CoverLo_CoverL2AimL:
			animator.speed = 2;
			break;
		case (int)MOTION.Monster_Down_Idle:
		case (int)MOTION.Monster_Down_To_Stand:
		case (int)MOTION.Monster_Hit_To_Down:
			animator.speed = 2.0f;
			break;
		case (int)MOTION.Climb2m:
			animator.speed = 1.2f;
			break;
		case (int)MOTION.Slide:
			animator.speed = 1.5f;
			break;			
		default:
			// While holstering, an unlisted state keeps whatever speed is already set.
			if( isHolstering ){
			}else{
				animator.speed = 1.0f;
				break;
			}			
			break;
		}
		m_idxMotion = idxMotionHash;
	}
	/// <summary>
	/// Shoot runs on every step that the IsShoot flag is set and the gear is ready. Water effects
	/// fire once per accumulated second and are placed at height 0.
	/// </summary>
	void UpdateMotionEffects(){
		bool bShoot = animator.GetBool("IsShoot");
		if( bShoot && IsGearReady() ){
			Shoot(true, false);
		}
		AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
		int idxMotionHash = currentInfo.nameHash;
		switch( idxMotionHash ){
		case (int)MOTION.Water_Idle:
		case (int)MOTION.Water_Swim_Fwd:
			bubbleTimer += Time.deltaTime;
			if( bubbleTimer >= 1.0f ){
				bubbleTimer = 0;
				FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BUBBLE, transform.position + (transform.forward * 0.2f), null, 0, 0, 0);
				Vector3 surface = new Vector3(transform.position.x, 0, transform.position.z);
				if( idxMotionHash == (int)MOTION.Water_Swim_Fwd ){
					surface += transform.forward;
					FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_WATER_SWIM, surface, null, 0, 0, 0);
				}else{
					FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_WATER_MOVE, surface, null, 0, 0, 0);
				}
			}
			break;
		case (int)MOTION.Underwater_Swim_Fwd:
			bubbleTimer += Time.deltaTime;
			if( bubbleTimer >= 1.0f ){
				bubbleTimer = 0;
				FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BUBBLE, transform.position + (transform.forward * 0.2f), null, 0, 0, 0);
			}
			break;
		}
		// The collider, gravity and impact changes below run only on the step the state hash
		// changes.
		if( m_idxMotion == idxMotionHash )
			return;
		switch( idxMotionHash ){
		case (int)MOTION.Monster_Down_Idle:
		case (int)MOTION.Rifle_Idle2Crouch:
		case (int)MOTION.CoverLo_WalkL:
		case (int)MOTION.Slide:
		case (int)MOTION.CoverLo_WalkR:
		case (int)MOTION.Rifle_CrouchLoop:
		case (int)MOTION.CoverLo_CoverL:
		case (int)MOTION.CoverLo_CoverR:
		case (int)MOTION.Rifle_Crouch_WalkFwd:
		case (int)MOTION.CoverLo_CoverR2CoverL:
		case (int)MOTION.CoverLo_Idle2CoverR:
		case (int)MOTION.Rolling:
		case (int)MOTION.CoverLo_AimU2CoverR:
		case (int)MOTION.CoverLo_AimU2CoverL:
		case (int)MOTION.CoverLo_CoverL2CoverR:
			SetStandingCollider(false);
			SetSurfaceSwimCollider(false);
			break;
		case (int)MOTION.Fall:
		case (int)MOTION.Water_Idle:
		case (int)MOTION.Fall_ToWater_InPlace:
			SetGravity(false);
			SetSwimCollider(false);
			SetSurfaceSwimCollider(false);
			break;
		case (int)MOTION.Underwater_ToWater_Fwd:
		case (int)MOTION.Underwater_Swim_Fwd:
			SetGravity(false);
			SetSwimCollider(true);
			SetSurfaceSwimCollider(false);
			break;
		case (int)MOTION.Rifle_RunFwdLoop:
		case (int)MOTION.Rifle_Idle:
			SetGravity(true);
			SetStandingCollider(true);
			SetSurfaceSwimCollider(false);
			break;
		case (int)MOTION.Water_Swim_Fwd:
			SetSurfaceSwimCollider(true);
			break;
		default:
			SetStandingCollider(true);
			SetSurfaceSwimCollider(false);
			break;
		}
		switch( idxMotionHash ){
		case (int)MOTION.Fall_ToWater_InPlace:
		case (int)MOTION.Underwater_ToWater_Fwd:
			FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_WATER_IMPACT, new Vector3(transform.position.x, 0, transform.position.z), null, 0, 0, 0);
			break;
		}
		m_idxMotion = currentInfo.nameHash;
	}
	/// <summary>
	/// The transform parameter hides the component's own transform. A miss returns the point 100
	/// units along the gun's forward direction.
	/// </summary>
	Vector3 GetGunHitPoint(Transform transform){		
		Vector3 origin = transform.position;			
		RaycastHit hit;
		if( Physics.Raycast(origin, FSM_Gun.transform.forward, out hit, 100) ){
			return hit.point;
		}
		return origin + (FSM_Gun.transform.forward * 100);
	}
	public void SpawnBloodFx( PlayerNode pTarget ){
		if (pTarget != null) {
			FXManager.Instance.PlayEffect (FXManager.FXTYPE.FX_BLOOD_01, pTarget.GetPosition () + new Vector3 (0, 0.5f, 0), null, 0, 0, 0);
		}
	}
	/// <summary>
	/// Muzzle flash and shell effects always play, from a point 0.1 above the gun. The target is
	/// the shooter's hit point, or this node's own gun raycast when bAI is set.
	/// </summary>
	public void FireWeapon(PlayerNode pShooter, bool bAI = false, bool bTopWeapon = true ){
		Transform parent = pShooter.FSM_Gun.transform;
		Vector3 origin = parent.position + (parent.up * 0.1f);
		FXManager.FXTYPE type = FXManager.FXTYPE.FX_BULLET_NORMAL;
		FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_MUZZLE_01, origin + parent.forward, pShooter.GetTransform(), parent.eulerAngles.y - 90, parent.eulerAngles.z, 360 - parent.eulerAngles.x);
		FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_CAPSULAS, origin + (parent.forward * 0.3f), pShooter.GetTransform(), parent.eulerAngles.y + 180, 0, 0 );
		type = FXManager.FXTYPE.FX_BULLET_LOW;		
		Vector3 targetPos = pShooter.GetHitPoint();
		if (bAI) {
			targetPos = GetGunHitPoint (parent);
		}
		switch( pShooter.GetGearType() ) {
		case GearManager.GEARTYPE.RIFLE:
		case GearManager.GEARTYPE.SMG:			
			GameObject bullet = null;
			if (bTopWeapon) {
				bullet = FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BULLET_MIDDLE, origin, null, 0, 0, 0);
				if( bullet != null ){
					BulletNode bulletNode = bullet.GetComponent<BulletNode>();
					if( bulletNode != null ){
						// The spread scales with distance: at 50 units the tracer lands up to 1
						// unit to either side and between 0.5 below and 1 above the target.
						Vector3 spread = new Vector3(Random.Range(-1f, 1f), Random.Range(-0.5f, 1), 0);
						spread *= (targetPos - origin).magnitude * 0.02f;
						bulletNode.SetPath(origin, targetPos + spread);
						Destroy(bullet, 7);
					}
				}
			}

			if (pShooter.m_idxMotion != (int)MOTION.Rifle_Melee_Hard) {
				int idxFire = 1;
				// The fire sound is chosen from this node's gearManager, not the shooter's: active
				// model id 7 or higher plays sound 24, otherwise sound 1.
				if (gearManager != null && gearManager.GetActiveModelId () >= 7) {
					idxFire = 24;
				}
				if (soundNode != null) {
					soundNode.PlaySound (idxFire, 1.0f, true, 80);
				}
			}
			break;
		case GearManager.GEARTYPE.SHOTGUN:
			// Three pellets fire at a target at most 8 units away; a target 20 units off becomes
			// the point 8 units along that line. The pellets go up-left, down and up-right, each
			// offset by 0.3.
			for( int i = 0; i < 3; i ++ ){
				bullet = FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BULLET_MIDDLE, origin, null, 0, 0, 0);
				if( bullet != null ){
					Vector3 aimPoint = targetPos;
					float magnitude = (aimPoint - origin).magnitude;
					if (magnitude > 8) {
						Vector3 subtract = (aimPoint - origin).normalized;
						subtract *= 8.0f;
						aimPoint = origin + subtract;
					}
					BulletNode bulletNode = bullet.GetComponent<BulletNode>();
					if( bulletNode != null ){
						Vector3 spread = Vector3.zero;
						Vector3 right = parent.right * 0.3f;
						Vector3 up = parent.up * 0.3f;
						switch( i ){
						case 0:
							aimPoint = aimPoint - right + up;
							break;
						case 1:
							aimPoint -= up;
							break;
						case 2:
							aimPoint = aimPoint + right + up;
							break;
						}
						bulletNode.SetPath(origin, aimPoint );
					}
				}
			}
			if( pShooter.m_idxMotion != (int)MOTION.Rifle_Melee_Hard && soundNode != null ){
				soundNode.PlaySound(13, 1.0f, true, 80);
			}
			break;
		// The sniper shot has no spread, plays an impact effect at the target and its tracer is
		// destroyed after 10 seconds.
		case GearManager.GEARTYPE.SNIPER:
			bullet = FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BULLET_MIDDLE, origin, null, 0, 0, 0);
			if( bullet != null ){
				BulletNode bulletNode = bullet.GetComponent<BulletNode>();
				if( bulletNode != null ){
					bulletNode.SetPath(origin, targetPos );
					Destroy(bullet, 10);
				}	
			}
			FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BIMPACT_01, targetPos, null, 0, 0, 0 );
			if( pShooter.m_idxMotion != (int)MOTION.Rifle_Melee_Hard && soundNode != null ){
				soundNode.PlaySound(12, 1.0f, true, 80);
			}
			break;
		}
	}
	/// <summary>
	/// When the user releases key 1, the main camera's local height is set to -0.5. Repeated OnGUI
	/// calls in the same frame set the same value again.
	/// </summary>
	void OnGUI(){
		if( m_bUser && Input.GetKeyUp ("1") ){
			Vector3 pos = Camera.main.transform.localPosition;
			pos.y = -0.5f;
			Camera.main.transform.localPosition = pos;
		}
	}
}
