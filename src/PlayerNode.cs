/*
 * Holds a networked player's stats, status flags and component links, and turns spawn, gear,
 * reload and grenade requests into Animator cross-fades. Start runs Initialize, which picks the
 * local-user or enemy setup from Photon ownership and then applies the class, then calls
 * ResetState, and only afterwards caches the Animator. Respawns and gear changes started on the
 * owning client are sent to the other clients by RPCs. Each receiving client finds the PlayerNode
 * by view ID and replays the call on it. Kill and death totals are added up per player name, and
 * the last name recorded is what GetLastStats returns.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;

public partial class PlayerNode : Photon.MonoBehaviour
{
	// info
	public int actorNr;
	public int actorID;
	public int killcount;
	public int deathcount;
	public int score;
	public int progress;
	public int state;
	public int country;
	public int level;

	// status
	public int respawn = -1;
	public bool m_bBlueteam = true;
	public bool m_bUser;
	public bool m_bHelp;
	public float m_fHP = 100f;
	public float m_fHeart = 100f;
	public float m_fHeartTime;
	public float m_fExp;
	public float m_fMaxExp;
	public float m_fModExp;
	public int m_nLevel;
	public float facingAngle;
	public float m_fTurretAngle;
	public bool m_bRagdoll;
	public int m_idxMotion;
	public int m_idxSwitchWeapon;
	public float speed = 50f;
	public Transform m_tranTarget;
	
	// component
	public PlayMakerFSM FSM_Move;
	public PlayMakerFSM FSM_Direction;
	public PlayMakerFSM FSM_Look;
	public PlayMakerFSM FSM_Gun;
	public PlayMakerFSM FSM_Camera;
	public PlayMakerFSM FSM_Aim;
	public Transform m_transCameraBase;
	
	// animator
	private Animator animator;
	private ANISTATE animState;
	
	// water
	private WATERSTATE waterState;

	private bool isMoving;
	private bool isGrounded;
	private bool isInCover;
	private bool isAiming;
	private AIMTYPE aimType;
	/// <summary>
	/// While set, a locally started ChangeGear returns early; network-replayed gear changes ignore
	/// it.
	/// </summary>
	private bool aimDirty;
	private float aimBlend;
	private float sideAimDelay;
	private float aimFov;
	private bool isClearingOldCoverSide;
	private bool isSwitching;
	private bool isRecovering;
	private float coverTimer;
	private bool isEnteringCover;
	private bool isCameraLerping;
	private float coverMoveTimer;
	private bool isSwitchingCoverSide;
	private float cooldownRemaining;
	private GameObject lastHitObject;
	private float lastHitDistance;
	private bool isRigidbodyLocked;
	private bool isHighCover;
	private int weaponIndex;
	private bool isRunningOut;
	private float runOutTimer;
	private bool isInvincible;
	private float targetFacing;
	private bool isTurning;
	private float lookOffset;
	private float aimSpeed;
	private bool aimTransitionPending;
	private float aimTransitionTarget;
	private int burstCount;
	private bool isThrowingGrenade;
	private float grenadeTimer;
	private bool isReloading;
	private bool isFiring;
	private float reloadTimer;
	private bool isMeleeActive;
	private float meleeTimer;
	private bool isSprinting;
	private bool isStoppingSprint;
	private float sprintStopTimer;
	private float sprintBlend;
	private bool isSprintPending;
	private float sprintPendingTimer;
	private bool isRolling;
	private float rollTimer;
	private bool isSliding;
	private float slideTimer;
	private bool hasAimAssist;
	private bool isVaulting;
	private float vaultTimer;
	private bool isCrouched;
	private bool isCrouchBlending;
	private float crouchBlend;
	private bool isHolstering;
	private bool isSwitchingGear;
	private float holsterProgress;
	private bool isDown;
	private bool isStayingDown;
	private float downBlend;
	private bool isCoverButtonDown;
	private bool isClimbing;
	private float climbTimer;
	private bool isDead;
	private bool isFallColliderNarrow;
	private float fallColliderTimer;
	private bool isRecoiling;
	private float recoilTimer;
	private bool isMovementLocked;
	private float recoilRecovery;
	private bool invertLook;
	private GameObject currentTarget;
	private bool isSpawnProtected;
	private float spawnProtectTimer;
	private bool isSettlingInWater;
	private float waterSettleBlend;
	private bool isCameraShifting;
	private float cameraLerp;
	private float bubbleTimer;
	private bool isSurfaceSwimCollider;
	
	// move
	private Vector3 coverAnchor = Vector3.zero;
	private Vector3 baseAimEuler = Vector3.zero;
	private Vector3 coverNormal = Vector3.zero;
	private Vector3 sideAimStart = Vector3.zero;
	private Vector3 sideAimEnd = Vector3.zero;
	private Vector3 cameraLocalStart = Vector3.zero;
	private Vector3 cameraLocalEnd = Vector3.zero;
	private Vector3 coverRayDirection = Vector3.zero;
	private Vector3 lastHitPoint = Vector3.zero;
	private string nickName = String.Empty;
	private Vector3 cameraPivot = Vector3.zero;
	private Vector3 savedPosition = Vector3.zero;
	private Vector3 positionAtSave = Vector3.zero;
	private int grenadeCount = 1;
	private string targetName = String.Empty;
	/// <summary>
	/// Vector3.zero converts implicitly to Vector2, dropping z.
	/// </summary>
	private Vector2 moveInput = Vector3.zero;
	private float sprintFov = 50f;
	private Vector2 recoilKick = Vector3.zero;
	private float aimSensitivity = 1f;
	
	// kill and damge
	public class PlayerStats
	{
		public string Name;
		public int kill;
		public int death;
	}
	/// <summary>
	/// One entry per player name, created on the first AddKillDeath for that name and added to
	/// afterwards.
	/// </summary>
	private Dictionary<string, PlayerStats> statsByName = new Dictionary<string, PlayerStats>();
	/// <summary>
	/// Stays empty until AddKillDeath first runs, which makes GetLastStats return null.
	/// </summary>
	private string lastPlayerName = String.Empty;
	
	private int attackVariantCount = 1;
	private int attackIndex = 1;
	private bool isAutoShoot = true;
	
	// camera
	private CameraManager cameraManager;
	private UX_Player uxPlayer;
	
	// ragdoll
	private CapsuleCollider bodyCollider;
	
	// gear
	private GearManager gearManager;
	
	// fx
	private VideoNode videoNode;
	private CoverNode currentCover;
	private SoundNode soundNode;
	private CoverFX coverEffects;
	
	// shader
	private ShaderManager shaderManager;

	// class
	public CLASSTYPE m_idxClass;
	
	// VR
	public Transform m_VRCamera;

	// AddScript
	private PlayerCamera playerCamera;
	private SmoothFollow smoothFollow;
	private UX_Minimap minimap;

	/// <summary>
	/// Animator is fetched after ResetState, so the animator step inside this first ResetState
	/// depends on the field already being set by then.
	/// </summary>
	void Start ()
	{		
		Initialize ();

		ResetState ();

		animator = this.gameObject.GetComponent<Animator> ();
	}

	/// <summary>
	/// Ownership decides the setup path, and SetClass runs after either branch so the class is
	/// applied to both local and remote copies.
	/// </summary>
	private void Initialize ()
	{
		actorNr = photonView.ownerId;

		if( photonView.isMine == true )
		{			
			SetAsLocalUser();
		}
		else
		{
			InitializeEnemy();
		}
		
		SetClass( m_idxClass );
	}

	/// <summary>
	/// Restores spawn defaults for health, experience, movement, cover, weapon and water state,
	/// then physics, animator, camera base, spawn position, facing and grayscale in that order.
	/// </summary>
	public void ResetState()
	{
		m_bHelp = false;
		
		m_fHP = 100f;
		m_fHeart = 100f;
		m_fHeartTime = 0f;
		m_fExp = 0f;
		m_fMaxExp = 0f;
		m_fModExp = 0f;
		m_nLevel = 0;
		
		facingAngle = 210f;
		m_fTurretAngle = 0f;
		targetFacing = 0f;
		isEnteringCover = false;
		isCameraLerping = false;
		coverTimer = 0f;
		isTurning = false;
		m_bRagdoll = false;		
		burstCount = 0;
		isThrowingGrenade = false;
		isSpawnProtected = false;
		grenadeCount = 1;
		isSprinting = false;
		hasAimAssist = false;
		targetName = String.Empty;
		isSwitchingCoverSide = false;
		isSprintPending = false;
		sprintPendingTimer = 0f;
		isRolling = false;
		rollTimer = 0f;
		isSliding = false;
		slideTimer = 0f;
		isDown = false;
		isStayingDown = false;
		downBlend = 0f;
		isReloading = false;
		isFiring = false;
		isMovementLocked = false;
		recoilRecovery = 0f;
		sprintBlend = 0f;
		moveInput = Vector3.zero;
		sprintFov = 50f;
		isHolstering = false;
		isSwitchingGear = false;
		holsterProgress = 0f;
		aimFov = 0f;
		isCoverButtonDown = false;
		isClimbing = false;
		climbTimer = 0f;
		isDead = false;
		isFallColliderNarrow = false;
		
		// water
		waterState = WATERSTATE.NONE;
		
		isSurfaceSwimCollider = false;
		moveInput = Vector2.zero;
		currentTarget = null;

		if( gearManager != null )
		{
			// Ammo capacity is refreshed before the position and facing are reset; weapon stats
			// are refreshed at the end.
			gearManager.UpdateAmmoCapacity();
		}

		SetRigidbodyLock(false);
		
		SetRagdoll(false, Vector3.zero, 1);
		
		SetGravity(true);

		// animator
		if( animator != null )
		{
			// Restores the layer weights and normal playback speed, then jumps straight to the
			// idle blend tree with a zero-length fade so no transition plays.
			animator.SetLayerWeight(1, 1f);
			animator.SetLayerWeight(6, 0f);
			animator.speed = 1f;
			animator.CrossFade("Idle And Rotate Blend Tree", 0f);				
		}
		
		// move
		if( m_transCameraBase != null )
		{
			m_transCameraBase.transform.localPosition = Vector3.zero;			
		}
		
		// Zeroes the look pivot's local rotation so the new facing starts level.
		FSM_Look.gameObject.transform.localEulerAngles = Vector3.zero;
		
		SetPosition( PlayerManager.inst.GetSpawnPosition( respawn, m_bUser ) );

		// Turns the body toward the level's camera offset point; FaceTowards also copies the
		// resulting facing into targetFacing.
		FaceTowards( LevelManager.inst.GetCameraOffset() );

		if( gearManager != null )
		{
			gearManager.RefreshWeaponStats();
		}

		SetGrayScaleEnabled(false);
	}
	
	public void CancelAim()
	{
		SetAim( false, false );
	}

	// damage Log
	public void AddKillDeath( string playerName, int kill, int death )
	{
		if( statsByName.ContainsKey( playerName ) == false )
		{
			PlayerStats stats = new PlayerStats();
			stats.Name = playerName;
			stats.kill = kill;
			stats.death = death;
			statsByName.Add( playerName, stats );
		}
		else
		{
			statsByName[ playerName ].kill += kill;
			statsByName[ playerName ].death += death;
		}
				
		lastPlayerName = playerName;		
	}

	/// <summary>
	/// Returns the stored object itself, so a later AddKillDeath for the same name shows up in what
	/// was returned.
	/// </summary>
	public PlayerStats GetLastStats()
	{
		if( lastPlayerName == String.Empty ) 
		{
			return null;
		}

		// fail safe
		if( statsByName.ContainsKey(lastPlayerName) == false )
		{
			return null;
		}

		return statsByName[ lastPlayerName ];
	}

	/// <summary>
	/// Keeps only the yaw of the look rotation: pitch and roll are dropped so the body stays
	/// upright even when the target is higher or lower.
	/// </summary>
	public void FaceTowards( Vector3 target )
	{
		Vector3 direction = target - this.transform.position;
		
		Quaternion rotation = Quaternion.LookRotation( direction );
		
		SetFacingAngle( rotation.eulerAngles.y, false );
				
		this.transform.eulerAngles = new Vector3( 0f, rotation.eulerAngles.y, 0f );
		
		targetFacing = facingAngle;
	}
	
	public void SetCameraManager( CameraManager manager )
	{
		cameraManager = manager;
	}	

	public void SetGrayScaleEnabled( bool enabled )
	{
		if( cameraManager != null )
		{
			cameraManager.SetGrayScaleEnabled(enabled);
		}
	}
			
	public void SetCameraLock( bool locked )
	{
		if( cameraManager != null )
		{
			cameraManager.SetCameraLock(locked);
		}
	}

	/// <summary>
	/// ResetState always runs, but without an Animator the method returns before spawn protection.
	/// For the user it clears the broken-screen effect, sets a 50 FOV and the camera offset, and
	/// only the owner broadcasts the respawn.
	/// </summary>
	public void RespawnPlayer()
	{
		ResetState();
		
		if( animator == null )
		{
			return;
		}
		
		if( m_bUser == true )
		{
			if( cameraManager != null )
			{
				cameraManager.SetBroken(false, CameraManager.BROKENTYPE.MEDIUM);
			}

			Camera.main.fieldOfView = 50f;

			if( animator != null )
			{
				Camera.main.transform.localPosition = new Vector3(0,0,0.2f);
			}

			LogHealth();

			if( photonView.isMine == true )
			{
				photonView.RPC( "OnRespwanRPC", PhotonTargets.Others, new object[]{photonView.viewID} );
			}
		}

		StartSpawnProtection();
	}

	[PunRPC]
	private void OnRespwanRPC(int viewID)
	{
		if( viewID < 0 )
			return;
		
		Debug.Log("OnRespwanRPC = " + viewID);
		
		PhotonView PV = PhotonView.Find(viewID);
		PlayerNode pPlayer = PV.gameObject.GetComponent<PlayerNode>();	
		if( pPlayer == null )
			return;

		pPlayer.RespawnPlayer();
	}
	
	public bool IsAim()
	{
		return isAiming;
	}

	public float GetAimOffset()
	{
		return aimBlend;
	}

	public bool IsRecoiling()
	{
		return isRecoiling;
	}

	public float GetRecoilTimer()
	{
		return recoilTimer;
	}
	
	/// <summary>
	/// Z Euler angle of the rotation that turns world up onto the from-to direction.
	/// </summary>
	private float GetRollAngle( Vector3 from, Vector3 to )
	{			
		return Quaternion.FromToRotation( Vector3.up, to - from ).eulerAngles.z;
	}

	/// <summary>
	/// Converts the atan2 result to degrees (57.29578 is 180/π), subtracts 135 and wraps negative
	/// results once, giving [0, 360). Example: a point directly right of origin gives 0 − 135 =
	/// −135 → 225; directly above gives 90 − 135 = −45 → 315.
	/// </summary>
	private float GetScreenAngle( Vector2 point, Vector2 origin )
	{			
		Vector3 originPos = origin;
		Vector3 pointPos = point;
		
		float dy = pointPos.y - originPos.y;
		float dx = pointPos.x - originPos.x;
		float radian = Mathf.Atan2(dy, dx);
		
		float angle = radian * 57.29578f - 135f;
		if (angle < 0f)
		{
			angle += 360f;
		}
		
		return angle;
	}

	/// <summary>
	/// The hit point lives in FSM_Aim's "HitPoint" variable, so this and SetHitPoint share it with
	/// that state machine.
	/// </summary>
	public Vector3 GetHitPoint()
	{
		return FSM_Aim.FsmVariables.GetFsmVector3("HitPoint").Value;
	}	
	
	public void SetHitPoint( Vector3 point )
	{
		FSM_Aim.FsmVariables.GetFsmVector3("HitPoint").Value = point;
	}

	public WATERSTATE GetWaterState()
	{
		return waterState;
	}

	public CameraManager GetCameraManager()
	{
		return cameraManager;
	}
	
	//
	// GearManager.
	//
	public GearManager.WeaponSlot GetCurrentGearInfo()
	{
		return gearManager.GetActiveWeapon();
	}

	/// <summary>
	/// The gear getters below fall back to defaults when there is no GearManager: 0 for index and
	/// model, GEARTYPE.MAX for type, false for readiness.
	/// </summary>
	public int GetGearIndex()
	{
		if( gearManager == null )
		{
			return 0;
		}

		return gearManager.GetCurrentIndex();
	}
	
	public GearManager.GEARTYPE GetGearType()
	{
		if( gearManager == null )
		{
			return GearManager.GEARTYPE.MAX;
		}

		return gearManager.GetActiveGearType();
	}
	
	public int GetGearModelId()
	{
		if( gearManager == null )
		{
			return 0;
		}

		return gearManager.GetActiveModelId();
	}

	public bool IsGearReady()
	{
		if( gearManager == null )
		{
			return false;
		}

		return gearManager.CanFire( true );
	}
	
	/// <summary>
	/// Returns early with no Animator, at or below WATERUNDER in the water-state order, while the
	/// user is holstering, when dead, or when down. Local calls also cancel a reload, give up if
	/// aimDirty, and drop aim. It then plays Holster with a 0.5 fade at 1.2× speed. The user
	/// broadcasts the current gear index; other copies apply gearIndex directly.
	/// </summary>
	public void ChangeGear( int gearIndex = 0, bool fromNetwork = false )
	{
		if( animator == null )
		{
			return;
		}

		if( waterState >= WATERSTATE.WATERUNDER )
		{			
			return;
		}
		
		// The holster guard applies only to the user, so a network replay can restart the holster
		// on a remote copy.
		if( m_bUser == true && isHolstering == true )
		{			
			return;
		}
		
		if( IsDead() == true )
		{			
			return;
		}
		
		if( isDown == true )
		{					
			return;
		}
		
		if( fromNetwork == false )
		{
			if( isReloading == true )
			{
				isReloading = false;
				reloadTimer = 0f;
			}
			
			if( aimDirty == true )
			{		
				return;
			}
			
			if( isAiming == true )
			{				
				SetAim( false, false );
			}
		}
		
		// play animation.
		if( animator == null )
		{
			return;
		}
		
		animator.CrossFade("Holster", 0.5f);			
		isHolstering = true;
		
		isSwitchingGear = true;		
		holsterProgress = 0f;
		
		animator.speed = 1.2f;
		
		if( m_bUser == true )
		{
			// broad cast change gear.
			if( photonView.isMine == true )
			{				
				photonView.RPC("OnGearChageRPC", PhotonTargets.Others, new object[]{photonView.viewID, gearManager.GetCurrentIndex()} );
			}
		}
		else
		{
			if( gearManager != null )
			{
				gearManager.SetActiveGear( gearIndex );
			}
		}
	}	
	
	[PunRPC]
	private void OnGearChageRPC(int viewID, int idxGear)
	{
		if( viewID < 0 )
			return;
		
		Debug.Log("OnGearChageRPC = " + viewID );
		
		PhotonView PV = PhotonView.Find(viewID);
		PlayerNode pPlayer = PV.gameObject.GetComponent<PlayerNode>();	
		if( pPlayer == null )
			return;

		pPlayer.ChangeGear( idxGear, true );
	}
	
	/// <summary>
	/// The weapon number is stored as an Animator float; GetWeaponNumber casts it back, truncating
	/// any fraction.
	/// </summary>
	public void SetWeaponNumber( int weaponNumber )
	{
		if( animator != null )
		{
			animator.SetFloat("WeaponNumber", weaponNumber);
		}
	}
	
	public int GetWeaponNumber()
	{
		if( animator == null )
		{
			return 0;
		}
		
		return (int)animator.GetFloat("WeaponNumber");
	}
	
	/// <summary>
	/// Does nothing if already reloading, if the gear manager rejects the weapon, or while down.
	/// Otherwise it drops aim, snaps to the reload clip, clears the burst count, restarts
	/// reloadTimer, sets normal speed when in cover and plays sound 4.
	/// </summary>
	public void Reload()
	{
		// already.
		if( isReloading == true )
		{
			return;
		}

		if( gearManager.CanUseWeapon() == false )
		{
			return;
		}
		
		// No able reload.
		if( isDown == true )
		{
			return;
		}
		
		// turn aim.
		if( isAiming == true )
		{			
			SetAim( false, false );
		}
		
		// setting animation.
		animator.CrossFade("Rifle_Reload_2", 0f);	
		
		burstCount = 0;
		
		// reload gun.
		isReloading = true;		
		reloadTimer = 0f;

		if( isInCover == true )
		{
			animator.speed = 1f;
		}

		SoundLogic.inst.PlaySound( 4, 1f );		
	}

	/// <summary>
	/// Underwater this does nothing; otherwise it asks the gear manager to start its reload,
	/// without the animation or flags that Reload sets.
	/// </summary>
	public void TriggerGearAction()
	{
		if( waterState >= WATERSTATE.WATERUNDER )
		{			
			return;
		}
		
		gearManager.StartReload();		
	}

	/// <summary>
	/// Blocked while crouched, while a throw is flagged, or while m_idxMotion is any of the three
	/// throw motions.
	/// </summary>
	public void ThrowGrenade()
	{
		if( isCrouched == true )
		{
			return;
		}		

		if( isThrowingGrenade == true )
		{			
			return;
		}
		
		switch( m_idxMotion )
		{
		case (int)MOTION.Rifle_Grenade_Throw_Single:
		case (int)MOTION.Rifle_Grenade_Throw_Single2:
		case (int)MOTION.Rifle_Grenade_Throw_Single3:
			return;
		}
		
		bool bJumpGrenade = false;
		// Aiming from low cover uses the jump throw, choosing the clip by whether the cover state
		// is right-side.
		if( isInCover == true )
		{
			if( isHighCover == false && isAiming == true )
			{
				bJumpGrenade = true;
			}
		}

		float fLookAngleX = GetLookEulerAngles().x;
		Debug.Log("fLookAngleX = " + fLookAngleX);

		float fGrenadeType = 0f;

		// GrenadeType is 1 only for a look pitch above 10 and up to 90. Example: 30 gives 1, while
		// 5 or 350 give 0. Top aim forces 0 regardless.
		if( fLookAngleX > 10f 
			&& fLookAngleX <= 90f )
		{
			fGrenadeType = 1f;
		}

		if( aimType == AIMTYPE.TOP )
		{
			fGrenadeType = 0f;
		}
		
		animator.SetFloat("GrenadeType", fGrenadeType);
		
		if( bJumpGrenade == true )
		{			
			animator.CrossFade( animState == ANISTATE.COVER_R ? "Rifle_Grenade_Throw_Single2" : "Rifle_Grenade_Throw_Single3", 0f );														
		}
		else
		{						
			animator.CrossFade("Rifle_Grenade_Throw_Single", 0f);							
		}
				
		isThrowingGrenade = true;
		
		// grenadeTimer restarts at zero alongside the throw flag.
		grenadeTimer = 0f;
		
		Debug.Log("m_bGrenade = " + isThrowingGrenade);
	}
}
