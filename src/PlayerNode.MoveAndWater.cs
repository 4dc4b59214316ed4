/*
 * Feeds stick input into two PlayMaker FSMs and the Animator, and runs per-frame helpers for a
 * narrowed falling collider and a water system. SetMoveInput returns early for locked motions,
 * grenade throws, cover aiming and sprinting; otherwise it writes magnitude, a camera-rotated
 * vector, angle and axes to FSM_Direction and FSM_Move, then eases the animator axes toward zero
 * and sets the swim blend values. UpdateWaterState acts only on the DARK_04 level, with the water
 * surface at y = -1.5. It moves waterState from NONE through FALL to WATER, and out of WATERUNDER,
 * using downward raycasts that ignore the Water layer. It also blends the camera, spawns effects,
 * toggles swimming and drains or refills m_fHeart, dealing drowning damage when it is empty.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public partial class PlayerNode : Photon.MonoBehaviour {
	//-------------------------------------------------------

	#region play move & direction
	public void SetMoveInput(Vector2 v,float angle,bool bEvent=false)
	{
		if(IsDead()) return;
		if(animator == null)
			return;

		// In these motions input is ignored entirely, so moveInput keeps its previous value.
		switch(m_idxMotion)
		{
		case (int)MOTION.R_Rolling_Front:
		case (int)MOTION.R_Rolling_Back_02:
		case (int)MOTION.R_Rolling_Left_02:
		case (int)MOTION.Rifle_Jump_Platformer_Land:
		case (int)MOTION.CoverLo_AimU2:
		case (int)MOTION.R_Rolling_Right:
		case (int)MOTION.Rolling:
		case (int)MOTION.Rifle_Grenade_Throw_Single3:
		case (int)MOTION.Rifle_Grenade_Throw_Single:
		case (int)MOTION.CoverLo_AimU2CoverR:
		case (int)MOTION.Climb2m:
		case (int)MOTION.Rifle_FallingLoop:
		case (int)MOTION.Rifle_Grenade_Throw_Single2:
		case (int)MOTION.CoverLo_AimU2CoverL:
		case (int)MOTION.CoverLo_AimU:
			return;
		}

		// Zeroing the FSM magnitude and axes stops movement during a throw, while moveInput is
		// left unchanged.
		if(isThrowingGrenade == true) {
			FSM_Direction.FsmVariables.GetFsmFloat ("InputMagnitude").Value = 0.0f;
			FSM_Move.FsmVariables.GetFsmFloat ("Horizontal").Value = 0.0f;
			FSM_Move.FsmVariables.GetFsmFloat ("Vertical").Value = 0.0f;
			return;
		}
		if (isInCover == true && aimDirty == true)
			return;
		// A sprint not driven by an event turns the stick's x into look input scaled by 2.5 and
		// drops y; for example, v.x 0.4 turns by 1.0.
		if (isSprinting == true && bEvent == false) {
			ApplyLookInput(new Vector2(v.x,0)*2.5f);
			return;
		}

		// moveInput is stored before the cover-entry check, so it stays current even while
		// entering cover.
		moveInput = v;
		if (isEnteringCover == true)
			return;

		// Pulling back to -0.8 or further leaves cover.
		if (isInCover == true && moveInput.y <= -0.8f) {
			SetCover (false, true);
		}

		// An animState strictly between NONE and FINISH counts as cover: x beyond ±0.5 picks a
		// side, and anything in between clears the walk type. The movement FSMs are not written on
		// this path.
		if (animState > ANISTATE.NONE && animState < ANISTATE.FINISH)
		{
			if(v.x <= -0.5f)
				SetCoverDirection (ANISTATE.COVER_L);
			else if(v.x >= 0.5f)
				SetCoverDirection(ANISTATE.COVER_R);
			else if(currentCover != null)
				currentCover.SetWalkType (CoverNode.WALKTYPE.NONE);

			if(isCoverButtonDown == false && v.x == 0.0f)
			{
				animator.SetBool ("IsWalk", false);
			}
			return;
		}

		// Underwater, forward input is forced to 1 before the magnitude is taken, so the player
		// always swims forward.
		bool bUnderWater = animator.GetBool ("IsUnderWater");
		if (bUnderWater == true) {
			v.y = 1;
		}

		FsmFloat fFMagnitude = FSM_Direction.FsmVariables.GetFsmFloat ("InputMagnitude");
		FsmVector3 fsmVector3 = FSM_Direction.FsmVariables.GetFsmVector3 ("InputVector");
		fFMagnitude.Value = v.magnitude;

		Vector3 _inputVec = new Vector3(v.x, 0, v.y);
		// The full camera rotation, pitch included, is applied, so the vector can gain a y
		// component; with a 90° yaw, (0,0,1) becomes (1,0,0).
		_inputVec = Camera.main.transform.rotation * _inputVec;		// 카메라 방향 고려...  
		fsmVector3.Value = _inputVec;

		FsmFloat fFMagnitude2 = FSM_Move.FsmVariables.GetFsmFloat ("InputMagnitude");
		FsmFloat fFAngle = FSM_Move.FsmVariables.GetFsmFloat ("InputAngle");
		FsmFloat fFHorizontal = FSM_Move.FsmVariables.GetFsmFloat ("Horizontal");
		FsmFloat fFVertical = FSM_Move.FsmVariables.GetFsmFloat ("Vertical");
		// 입력각도
		fFAngle.Value = angle;

		fFMagnitude2.Value = v.magnitude;
		fFHorizontal.Value = v.x;
		fFVertical.Value = v.y;

		// On an axis with zero input, the animator value decays toward zero and is clamped so it
		// never crosses it. Horizontal decays at 1 per second and Vertical at 2 per second; for
		// example, Vertical 0.5 reaches 0 in 0.25 s. An axis with nonzero input is not written
		// here.
		float fHorSavedv = animator.GetFloat("Horizontal");
		float fVerSavedv = animator.GetFloat("Vertical");

		if (v.x == 0.0f) 
		{
			if(fHorSavedv > 0.0f)	
			{
				fHorSavedv -= Time.deltaTime;
				if(fHorSavedv <= 0.0f)
					fHorSavedv = 0.0f;
			}
			if(fHorSavedv < 0.0f)
			{
				fHorSavedv += Time.deltaTime;
				if(fHorSavedv>= 0.0f)
					fHorSavedv = 0.0f;
			}
			animator.SetFloat("Horizontal",fHorSavedv);
		}
		if (v.y == 0.0f) 
		{
			if(fVerSavedv > 0.0f)	
			{
				fVerSavedv -= Time.deltaTime*2.0f;
				if(fVerSavedv <= 0.0f)
					fVerSavedv = 0.0f;
			}
			if(fVerSavedv < 0.0f)
			{
				fVerSavedv += Time.deltaTime*2.0f;
				if(fVerSavedv>= 0.0f)
					fVerSavedv = 0.0f;
			}
			animator.SetFloat("Vertical",fVerSavedv);
		}


		// Underwater, the vertical swim blend comes from the aim pitch instead; a VerAimAngle of
		// 30 gives -0.45.
		if(bUnderWater == true)
		{
			float verAngle = animator.GetFloat ("VerAimAngle");
			verAngle *=0.015f;
			fVerSavedv = -verAngle;
		}

		// When v.x is nonzero, SwimHorizontal receives the unmodified animator Horizontal.
		animator.SetFloat ("SwimHorizontal", fHorSavedv);
		animator.SetFloat ("SwimVertical", fVerSavedv);


	}

	/// <summary>
	/// Called per frame; the narrow-collider window is timed by accumulating deltaTime.
	/// </summary>
	void UpdateDetection()
	{
		if (isFallColliderNarrow == false)
		{
			// Entering this motion starts a 0.8 s window with the body collider shrunk to
			// 0.1; afterwards the radius goes back to 0.25.
			if(m_idxMotion == (int)MOTION.Rifle_FallingLoop)
			{
				isFallColliderNarrow = true;
				fallColliderTimer = 0.0f;
				if(bodyCollider != null)
				{
					bodyCollider.radius = 0.1f;
				}
			}
		}
		else
		{
			fallColliderTimer += Time.deltaTime;
			if(fallColliderTimer >= 0.8f)
			{
				isFallColliderNarrow = false;
				fallColliderTimer = 0.0f;
				if(bodyCollider != null)
				{
					bodyCollider.radius = 0.25f;
				}

			}
		}
		// IsDetect is rewritten on every call, so it clears as soon as climbing ends.
		bool bDetect = false;
		if(m_idxMotion == (int)MOTION.Climb2m || isClimbing == true)
			bDetect = true;

		FSM_Move.FsmVariables.GetFsmBool ("IsDetect").Value = bDetect;
	}
	#endregion

	//-------------------------------------------------------
	#region water system
	void UpdateWaterState()
	{
		if (LevelManager.inst.GetLevelType () != LevelManager.LEVELTYPE.DARK_04)
			return;

		// Every surface, exit and swim threshold below is measured from this height.
		float WATER_Y = -1.5f;

		// The blend grows 2 per second and is used as the lerp factor on the current position, so
		// y converges faster each frame. At 1 it finishes and the state becomes WATER.
		if(isSettlingInWater == true){
			waterSettleBlend += Time.deltaTime*2.0f;
			if(waterSettleBlend>=1.0f)
			{
				waterSettleBlend = 1.0f;
				isSettlingInWater = false;
				waterState = WATERSTATE.WATER;
			}
			this.transform.position = Vector3.Lerp(this.transform.position,new Vector3(this.transform.position.x, WATER_Y, this.transform.position.z),waterSettleBlend);
		}


		bool bWater = animator.GetBool ("IsWater");
		bool bUnderWater = animator.GetBool ("IsUnderWater");
		bool bFall = animator.GetBool ("IsFall");
		bool bSwim = animator.GetBool ("IsSwim");
		float vAngle = animator.GetFloat ("VerAimAngle");
		float fPlayer_Y = this.transform.position.y;

		// The direction of the shift follows IsUnderWater, moving between cameraLocalStart and
		// cameraLocalEnd at 2 per second.
		if (isCameraShifting == true) {
			if(bUnderWater == true){
				cameraLerp += Time.deltaTime*2.0f;
				if(cameraLerp >= 1.0f){
					cameraLerp = 1.0f;
					isCameraShifting = false;
				}
			}else{
				cameraLerp -= Time.deltaTime*2.0f;
				if(cameraLerp <= 0.0f){
					cameraLerp = 0.0f;
					isCameraShifting = false;
				}
			}

			Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, cameraLerp);
		}

		// 다이빙 체크
		int iLayermask = 1<<LayerMask.NameToLayer("Water");  // "Water" Layer 
		// Inverting the mask makes the rays hit everything except water, so they find the ground
		// beneath it.
		iLayermask = ~iLayermask;
		RaycastHit hit;
		float fHeight = 100.0f;

		if(waterState == WATERSTATE.NONE)
		{
			bool bLeftFoot = false;
			bool bRightFoot = false;

			// Foot probes run only when the player is more than 0.5 above the surface. Rays start
			// 1 unit up, and ground must be over 3 away and below the surface. At y = 0, ground at
			// -2.5 gives distance 3.5 and counts; ground at -2 gives exactly 3 and does not.
			if(fPlayer_Y > WATER_Y+0.5f)
			{
				Vector3 leftPos = this.transform.position - this.transform.right*0.25f - this.transform.forward*0.1f + new Vector3(0, 1, 0);
				if( Physics.Raycast(leftPos, -Vector3.up, out hit, 100.0f,iLayermask) )
				{
					if(hit.distance > 3.0f)
					{
						if( hit.point.y < WATER_Y)
							bLeftFoot = true;
					}
					Debug.DrawLine(leftPos, hit.point, Color.red);
				}


				Vector3 rightPos = this.transform.position + this.transform.right*0.25f + this.transform.forward*0.1f + new Vector3(0, 1, 0);
				if( Physics.Raycast(rightPos, -Vector3.up, out hit, 100.0f, iLayermask) )
				{
					if(hit.distance > 3.0f)
					{
						if( hit.point.y < WATER_Y)
							bRightFoot = true;
					}
					Debug.DrawLine(rightPos, hit.point, Color.red);
				}

			}

			// Only when both feet lack ground does the fall start. A probe 1.5 ahead picks a dive,
			// and gravity is switched off for the drop.
			if(bLeftFoot == true && bRightFoot == true)
			{
				Debug.Log ("bLeftFoot = "+bLeftFoot+"/"+bRightFoot);
				animator.SetBool("IsFall", true);
				Vector3 posFwd = this.transform.position + this.transform.forward*1.5f+ new Vector3(0, 1, 0);
				if( Physics.Raycast(posFwd, -Vector3.up, out hit, 100.0f,iLayermask) )
				{
					if( hit.point.y < WATER_Y)
						animator.SetBool("IsDive", true);
				}

				SetGravity (false);

				waterState = WATERSTATE.FALL;
			}
		}

		switch(waterState)
		{
		case WATERSTATE.NONE:
		case WATERSTATE.FALL:
			// Crossing below the surface from NONE or FALL starts settling. The fall and dive
			// flags are cleared only when coming from FALL.
			if(fPlayer_Y < WATER_Y && isSettlingInWater == false)
			{
				SettleAtSurface ();

				animator.SetBool ("IsWater", true);
				SetGravity (false);

				if(waterState == WATERSTATE.FALL)
				{
					animator.SetBool("IsFall", false);
					animator.SetBool("IsDive", false);
				}
			}
			break;
		// fHeight from this probe is not read before the swim check overwrites it.
		default:
			fHeight = 100.0f;
			Vector3 probePos = this.transform.position + new Vector3(0, 1, 0);
			if( Physics.Raycast(probePos, -Vector3.up, out hit, 100.0f,iLayermask) )
			{
				fHeight = hit.distance;
			}

			if(isSettlingInWater == false)
			{
				// This relies on the enum order placing the submerged states at or after WATER.
				if(waterState >= WATERSTATE.WATER)
				{
					// Exit margins are 0.2 for WATER and 0.5 for the deeper state. WATER above
					// -1.3 leaves the water with gravity restored; WATERUNDER above -1.0
					// resurfaces into WATER.
					float exitMargin = 0.5f;
					if (waterState == WATERSTATE.WATER) 
					{
						exitMargin = 0.2f;
					}

					if(fPlayer_Y > WATER_Y + exitMargin) 
					{
						switch(waterState)
						{
						case WATERSTATE.WATER:
							SetGravity (true);
							animator.SetBool ("IsWater", false);
							animator.SetBool ("IsFall", false);
							waterState = WATERSTATE.NONE;
							break;
						case WATERSTATE.WATERUNDER:
							SettleAtSurface ();
							animator.SetBool ("IsUnderWater", false);
							waterState = WATERSTATE.WATER;
							break;
						}
					}
				}
			}
			break;
		}

		// Bubbles appear once per second. At the surface, a splash is also placed at the surface
		// height, 1 unit ahead when swimming.
		switch (waterState) {
		case WATERSTATE.WATER:
		case WATERSTATE.WATERUNDER:
			bubbleTimer += Time.deltaTime;
			if (bubbleTimer >= 1.0f) {
				bubbleTimer = 0.0f;
				FXManager.Instance.PlayEffect (FXManager.FXTYPE.FX_BUBBLE, this.transform.position + this.transform.forward * 0.2f, null, 0.0f, 0.0f, 0.0f);

				if (waterState == WATERSTATE.WATER) {
					Vector3 posWater = new Vector3 (this.transform.position.x, WATER_Y, this.transform.position.z);
					if (bSwim) {
						posWater += this.transform.forward;
						FXManager.Instance.PlayEffect (FXManager.FXTYPE.FX_WATER_SWIM, posWater, null, 0.0f, 0.0f, 0.0f);
					} else {
						FXManager.Instance.PlayEffect (FXManager.FXTYPE.FX_WATER_MOVE, posWater, null, 0.0f, 0.0f, 0.0f);
					}
				}
			}

			break;
		}

		// While dead, the camera lerps toward cameraLocalEnd and the body sinks 0.5 units per
		// second, whatever the water state.
		if (isDead == true) {
			cameraLerp += Time.deltaTime*2.0f;
			if(cameraLerp >= 1.0f){
				cameraLerp = 1.0f;
				isCameraShifting = false;
			}
			Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, cameraLerp);
			this.transform.Translate (-Vector3.up * 0.5f * Time.deltaTime);

		}

		// SWIM 체크
		if (bSwim == true) {
			fHeight = 100.0f;
			Vector3 posSwim = this.transform.position + new Vector3(0, 1, 0);
			if( Physics.Raycast(posSwim, -Vector3.up, out hit, 100.0f,iLayermask) )
			{
				fHeight = hit.distance;

				if(fHeight < 0.65f)
				{
					animator.SetBool("IsSwim", false);
					SetSurfaceSwimCollider(false);
				}
			}

			bool bLimitY = false;
			if(fPlayer_Y > WATER_Y+0.5f) 
				bLimitY = true;

			float fSwimVertical = animator.GetFloat ("SwimVertical");
			if (fSwimVertical < 0.5f || bLimitY)
			{
				animator.SetBool("IsSwim", false);
				SetSurfaceSwimCollider(false);
			}
		}
		else {
			// Swimming starts at the surface (y at least -1.6) once SwimVertical reaches 0.5, the
			// same threshold that ends it.
			if (waterState == WATERSTATE.WATER && fPlayer_Y >= WATER_Y-0.1f ) 
			{
				float fSwimVertical = animator.GetFloat ("SwimVertical");

				if(fSwimVertical >= 0.5f){
					animator.SetBool ("IsSwim", true);
					SetSurfaceSwimCollider (true);
				}
			}
		}

		// m_fHeart drains 10 per second underwater, so a full 100 lasts 10 s. After that,
		// m_fHeartTime grows 2 per second, dealing 5 drowning damage every 0.5 s. Out of the
		// deeper states it refills at 20 per second, or 5 while swimming, capped at 100.
		if (isDead == false) {
			if (IsUnderWater ()) {
				m_fHeart -= Time.deltaTime*10;
				if(m_fHeart <= 0.0f)
				{
					m_fHeart = 0.0f;
					m_fHeartTime += Time.deltaTime*2.0f;

					if(m_fHeartTime>=1.0f)
					{
						TakeDamage(5.0f,this,DAMAGETYPE.DROWN);
						m_fHeartTime = 0.0f;
					}


				}
			}else{
				if(waterState <= WATERSTATE.WATER)
				{
					float fUpSpeed = 20.0f;
					if(bSwim) fUpSpeed = 5.0f;

					m_fHeart += Time.deltaTime*fUpSpeed;
					if(m_fHeart >=100.0f){
						m_fHeart=100.0f;
					}
				}

			}
		}

	

	}
	#endregion
}
