/*
 * Drives a networked character's on-screen state and health. InitializeEnemy attaches the status
 * UI, sound, shader and camera helpers and registers the owning network player with PlayerManager.
 * After that, other callers feed in motion states, look angles and damage. ApplyMotion turns an
 * integer motion state into animator speed, root motion, layer weights and bools, plus collider,
 * cover and crouch flags, then cross-fades to that state. It stores the state in m_idxMotion so a
 * repeat of the same state is skipped. TakeDamage lowers m_fHP and, when m_bUser is set, handles
 * knockdown, the hit-direction indicator, death, camera effects and the final SetHealth gauge
 * update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public partial class PlayerNode : Photon.MonoBehaviour
{
    /// <summary>
    /// playerCamera is only created in InitializeEnemy when m_VRCamera is set, so without that
    /// camera this call does nothing.
    /// </summary>
    public void SetCameraControl(bool enable)
    {
        if(playerCamera != null)
        {
            playerCamera.EnablePlayerControlCamera(enable);
        }
    }
    /// <summary>
    /// smoothFollow is only created alongside playerCamera, so the null check makes this a no-op
    /// for nodes without m_VRCamera.
    /// </summary>
    public void SetSmoothFollowEnabled(bool enable)
    {
        if(smoothFollow != null)
        {
            smoothFollow.enabled = enable;
        }
    }
    // Use this for initialization
    public void InitializeEnemy()
    {
        // The status component has to exist before the setters below run, because SetNickName,
        // SetStatusValue, SetStatusFlag and SetHealth look it up with GetComponent and skip the UI
        // update without it.
        gameObject.AddComponent<UX_NPCStatus>();
		soundNode = gameObject.AddComponent(typeof(SoundNode)) as SoundNode;
		if (soundNode != null) {
			soundNode.SetAudible (false);
		}
        if (m_VRCamera != null)
        {
            playerCamera = m_VRCamera.gameObject.AddComponent<PlayerCamera>();
            // The camera helper and the follow component are both added switched off. The follow
            // sits on FSM_Look's object and tracks this node's own transform.
            SetVrCameraEnabled(false);

            smoothFollow = FSM_Look.gameObject.AddComponent<SmoothFollow>();
            smoothFollow.target = gameObject.transform;
            SetSmoothFollowEnabled(false);
            
            m_VRCamera.GetComponent<AudioListener>().enabled = false;

            // The camera object is only activated one second later, by EnableVRCameraDelayed.
            StartCoroutine(EnableVRCameraDelayed());
        }

		if (m_tranTarget != null) {
			m_tranTarget.gameObject.SetActive (false);
		}
		shaderManager = gameObject.AddComponent (typeof(ShaderManager)) as ShaderManager;



        // The network player is found by the photon view's owner ID. If none is found, the node
        // keeps its current actorID, name and icon, and it is not registered with PlayerManager.
        PhotonPlayer player = PlayerManager.inst.FindNetworkPlayer(photonView.ownerId);
        Debug.Log("SetEnermy = " + player);
        if (player != null)
        {
        	int ownerId = player.ID;
            actorID = ownerId;
			SetNickName(player.NickName);
			SetStatusValue(ItemUtil.GetIconId(player));

            PlayerManager.inst.RegisterPlayer (ownerId, this);
        }

        // The rigidbody is frozen as the last step, after all components are attached and the node
        // is registered.
        FreezeRigidbody();
    }

    /// <summary>
    /// WaitForSeconds counts scaled time. After the wait this activates the camera object and then
    /// turns off its PlayMakerFSM and FSM_Look, so neither drives the view.
    /// </summary>
    IEnumerator EnableVRCameraDelayed()
    {
        yield return new WaitForSeconds(1);
        if (m_VRCamera != null)
        {
            m_VRCamera.gameObject.SetActive(true);
            PlayMakerFSM fsm = m_VRCamera.gameObject.GetComponent<PlayMakerFSM>();
            fsm.enabled = false;
            if(FSM_Look != null)
                FSM_Look.enabled = false;
        }
    }
    /// <summary>
    /// Only sets isInvincible. TakeDamage below tests isSpawnProtected, a separate flag.
    /// </summary>
    public void MarkReady()
    {
        isInvincible = true;
    }
	public void SetNickName(string strName)
    {
        UX_NPCStatus status = gameObject.GetComponent<UX_NPCStatus>();
        if (status != null)
        {
            status.SetLabelText(strName);
        }
        // nickName is stored even when no status component exists to show it.
        nickName = strName;
    }
    public void SetStatusValue(int iValue)
    {
        UX_NPCStatus status = gameObject.GetComponent<UX_NPCStatus>();
        if (status != null)
        {
			status.SetIconId(iValue);
        }
    }
    public void SetStatusFlag(bool bFriend)
    {
        UX_NPCStatus status = gameObject.GetComponent<UX_NPCStatus>();
        if (status != null)
        {
            status.SetAlly(bFriend);
        }
    }
    /// <summary>
    /// Ignored once m_fHP is 0 or below. Only the local yaw of FSM_Look's object changes, and its
    /// pitch and roll are kept.
    /// </summary>
    public void SetFacingAngle(float angle, bool bImmediate = false)
    {
        if (m_fHP <= 0)
            return;
		facingAngle = angle;
		Vector3 euler = FSM_Look.gameObject.transform.localEulerAngles;
		euler.y = angle;
		FSM_Look.gameObject.transform.localEulerAngles = euler;
    }
    /// <summary>
    /// Writes pitch and yaw together and keeps roll. facingAngle follows the yaw, as in
    /// SetFacingAngle.
    /// </summary>
    public void SetLookAngles(float pitch, float yaw)
    {
        if (m_fHP <= 0)
            return;
		facingAngle = yaw;
		Vector3 euler = FSM_Look.gameObject.transform.localEulerAngles;
		euler.x = pitch;
		euler.y = yaw;
		FSM_Look.gameObject.transform.localEulerAngles = euler;
    }
    /// <summary>
    /// The angle is always stored. Only when bImmediate is true is the whole transform's world yaw
    /// rotated at once, keeping its x and z angles.
    /// </summary>
    public void SetTurretAngle(float angle, bool bImmediate = false)
    {
        if (m_fHP <= 0)
            return;
		m_fTurretAngle = angle;
		if (bImmediate)
		{
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, m_fTurretAngle, transform.eulerAngles.z);
		}
    }

    /// <summary>
    /// xValue and zValue arrive as integers scaled by ten. For example (10, -5) gives Horizontal
    /// 1.0 and Vertical -0.5. These blend floats update on every call, but everything after the
    /// repeat check runs only when the state changes.
    /// </summary>
    public  void ApplyMotion(int iState, int xValue, int zValue)
    {
		Vector2 moveBlend = new Vector2 (xValue, zValue);
		moveBlend *= 0.1f;

		if (animator == null)
			return;
		animator.SetFloat ("Horizontal", moveBlend.x);
		animator.SetFloat ("Vertical", moveBlend.y);

		// Same state as last time means no re-trigger. This stops the cross-fade below from
		// restarting an animation that is already playing.
		if (m_idxMotion == iState)
			return;
		if (animator == null)
			return;



		// aimPos is read before the switches so that states which leave aimPos.x alone write back
		// the same local position.
		Vector3 aimPos = FSM_Aim.transform.localPosition;

		// Movement speed is 150 only for the sprint loop and 120 for every other state, including
		// idle and cover.
		speed = iState == (int)MOTION.Rifle_SprintLoop ? 150.0f : 120f;
		bool playRolling = false;
        // This first switch sets only playback speed and root motion. Rolling is the only case
        // that turns root motion on. Rifle_Idle, the Monster states, Climb2m and Slide leave it as
        // it was, so Rolling followed by Climb2m keeps root motion on.
        switch (iState)
        {
		case (int)MOTION.Rolling:
            {
				animator.applyRootMotion = true;
				animator.speed = 0.9f;
				playRolling = true;
		    }
			break;
		case (int)MOTION.Rifle_Idle:
			{
				animator.speed = 1.0f;
			}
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
			{
				animator.applyRootMotion = false;
	            animator.speed = 2f;
			}
            break;
        case (int)MOTION.Monster_Down_Idle:
        case (int)MOTION.Monster_Down_To_Stand:
        case (int)MOTION.Monster_Hit_To_Down:
            {
                animator.speed = 2f;
            }
            break;
		case (int)MOTION.Climb2m:
			{
				animator.speed = 1.2f;
			}
			break;
		case (int)MOTION.Slide:
			{
				animator.speed = 1.5f;
			}
			break;
        default:
            {
				animator.applyRootMotion = false;
	            animator.speed = 1f;
            }
            break;
        }

        // This second switch sets animator parameters, layer weights and gameplay flags. Crouch
        // swaps layer 1 for layer 8, and cover swaps layer 1 for layer 6. A state can be handled
        // in both switches.
        switch ( iState )
        {
		case (int)MOTION.Rifle_Vault_1m:
			{
				Vault (false);
				isVaulting = true;
			}
			break;
		case (int)MOTION.Climb2m:
			{
				isVaulting = true;
			}
			break;
		case (int)MOTION.Slide:
			{
				SetStandingCollider (false);
			}
			break;
		case (int)MOTION.Rifle_SprintLoop:
			{
				animator.SetBool ("IsStopRU", false);
				animator.SetBool ("IsStopLU", false);
			}
            break;
		case (int)MOTION.Rifle_RunFwdLoop:
			{
				animator.SetBool ("IsStopRU", false);
				animator.SetBool ("IsStopLU", false);
				// Starting to run while dead and in ragdoll brings the body out of ragdoll.
				if (isDead && m_bRagdoll)
					SetRagdoll (false, Vector3.zero, 1);
			}
			break;
		case (int)MOTION.Rifle_Idle2Crouch:
			{
				animator.SetBool ("IsCrouch", true);
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (8, 1f);
				SetStandingCollider (false);
				isCrouched = true;
				isCrouchBlending = true;
			}
			break;
		case (int)MOTION.Rifle_CrouchLoop:
			{
				animator.SetBool ("IsCrouch", true);
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (8, 1f);
				SetStandingCollider (false);
				animator.SetFloat ("InputMagnitude", 0f);
			}
			break;
		case (int)MOTION.Rifle_Crouch_WalkFwd:
			{
				animator.SetBool ("IsCrouch", true);
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (8, 1f);
				SetStandingCollider (false);
				animator.SetFloat ("InputMagnitude", 1f);
			}
			break;
		case (int)MOTION.Rifle_Crouch2Idle:
			{
				animator.SetBool ("IsCrouch", false);
				animator.SetLayerWeight (1, 1f);
				animator.SetLayerWeight (8, 0f);
				animator.SetFloat ("InputMagnitude", 0f);
				isCrouched = false;
				isCrouchBlending = true;
			}
			break;
		case (int)MOTION.Monster_Hit_To_Down:
			{
				animator.SetBool ("IsDown", true);
			}
			break;
		case (int)MOTION.Monster_Down_Idle:
			{
				isDown = true;
			}
			break;
		case (int)MOTION.Monster_Down_To_Stand:
			{
				animator.SetBool ("IsDown", false);
			}
			break;
		case (int)MOTION.CoverLo_Idle2CoverR:
			{
				BeginAimTransition (true);
				animator.SetBool("IsLoR", true);
				SetStandingCollider (false);
				// Random.Range with int bounds excludes the maximum, so it returns 0 to 9. Only 6
				// to 9 pass, giving a 4 in 10 chance of a voice line.
				if (Random.Range (0, 10) > 5) {
					SoundLogic.inst.PlayRandomVoice ();
				}
			}
			break;
		case (int)MOTION.CoverHi_Idle2CoverR:
			{
				BeginAimTransition (true);
				animator.SetBool("IsHiR", true);
				// High cover keeps the standing collider, while low cover, handled in the case
				// above, switches to the lower one.
				SetStandingCollider (true);

				if (Random.Range (0, 10) > 5) {
					SoundLogic.inst.PlayRandomVoice ();
				}
			}
			break;
		case (int)MOTION.CoverLo_CoverR:
			{
				// The cover loops switch layer 1 off and layer 6 on, and make the left and right
				// side bools exclusive for the given height.
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (6, 1f);
				animator.SetBool ("IsLoR", true);
				animator.SetBool ("IsLoL", false);
				animator.SetBool ("IsWalk", false);
				SetStandingCollider (false);
				isInCover = true;
			}
			break;
		case (int)MOTION.CoverHi_CoverR:
			{
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (6, 1f);
				animator.SetBool ("IsHiR", true);
				animator.SetBool ("IsHiL", false);
				animator.SetBool ("IsWalk", false);
				SetStandingCollider (true);
				isInCover = true;
			}
			break;
		case (int)MOTION.CoverLo_CoverL:
			{
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (6, 1f);
				animator.SetBool ("IsLoR", false);
				animator.SetBool ("IsLoL", true);
				animator.SetBool ("IsWalk", false);
				SetStandingCollider (false);
				isInCover = true;
			}
			break;
		case (int)MOTION.CoverHi_CoverL:
			{
				animator.SetLayerWeight (1, 0f);
				animator.SetLayerWeight (6, 1f);
				animator.SetBool ("IsHiR", false);
				animator.SetBool ("IsHiL", true);
				animator.SetBool ("IsWalk", false);
				SetStandingCollider (true);
				isInCover = true;
			}
			break;
		case (int)MOTION.CoverLo_CoverR2Idle:
			{
				BeginAimTransition (false);
				animator.SetBool ("IsLoR", false);
				SetStandingCollider (true);
			}
			break;
		case (int)MOTION.CoverHi_CoverR2Idle:
			{
				BeginAimTransition (false);
				animator.SetBool ("IsHiR", false);
				SetStandingCollider (true);
			}
			break;
		// Walking along cover sets only IsWalk and the cover flag. The side bools and layer
		// weights stay as the previous cover state left them.
		case (int)MOTION.CoverHi_WalkR:
		case (int)MOTION.CoverLo_WalkL:
		case (int)MOTION.CoverLo_WalkR:
		case (int)MOTION.CoverHi_WalkL:
			{
				animator.SetBool ("IsWalk", true);
				isInCover = true;
			}
			break;
       case (int)MOTION.CoverLo_CoverR2CoverL:
			{
				animator.SetBool ("IsLoR", false);
				animator.SetBool ("IsLoL", true);
			}
			break;
		case (int)MOTION.CoverHi_CoverR2CoverL:
			{
				animator.SetBool("IsHiR", false);
				animator.SetBool("IsHiL", true);
			}
			break;
		case (int)MOTION.CoverLo_CoverL2CoverR:
			{
				animator.SetBool("IsLoR", true);
				animator.SetBool("IsLoL", false);
			}
			break;
        case (int)MOTION.CoverHi_CoverL2CoverR:
            {
				animator.SetBool("IsHiR", true);
				animator.SetBool("IsHiL", false);
            }
            break;

        case (int)MOTION.CoverLo_CoverR2AimU:
        case (int)MOTION.CoverLo_CoverL2AimU:
            {
				animator.SetBool("IsAimTop", true);
				BeginAimTransition (false);
            }
            break;
        case (int)MOTION.CoverLo_AimU2:
        case (int)MOTION.CoverLo_AimU:
            {
				// Aiming over low cover restores layer 1, drops layer 6 and uses the standing
				// collider.
				animator.SetLayerWeight (1, 1.0f);
				animator.SetLayerWeight (6, 0.0f);
                SetStandingCollider(true);
				animator.SetBool ("IsAimTop", true);

            }
            break;
        case (int)MOTION.CoverLo_AimU2CoverR:
        case (int)MOTION.CoverLo_AimU2CoverL:
            {
                SetStandingCollider(false);
				animator.SetBool ("IsAimTop", false);
				BeginAimTransition (true);
            }
            break;

        case (int)MOTION.CoverLo_AimL:
        case (int)MOTION.CoverLo_AimR:
        case (int)MOTION.CoverHi_CoverR2AimR:
        case (int)MOTION.CoverLo_CoverR2AimR:
        case (int)MOTION.CoverHi_CoverL2AimL:
		case (int)MOTION.CoverLo_CoverL2AimL:
            {
				animator.SetBool ("IsAim", true);
            }
            break;
        case (int)MOTION.CoverHi_AimR:
			{
				// High-cover aiming shifts the aim point sideways: 0.5 to the right here, -1 to
				// the left below. The aim-to-cover returns reset it to 0.
				aimPos.x = 0.5f;
				animator.SetBool("IsAim", true);
			}
            break;
        case (int)MOTION.CoverHi_AimL:
		{
				aimPos.x = -1f;
				animator.SetBool("IsAim", true);
		}
            break;
        case (int)MOTION.CoverHi_AimL2CoverL:
        case (int)MOTION.CoverHi_AimR2CoverR:
        case (int)MOTION.CoverLo_AimR2CoverR:
        case (int)MOTION.CoverLo_AimL2CoverL:
            {
				aimPos.x = 0f;
				animator.SetBool("IsAim", false);
            }
            break;
		case (int)MOTION.Rifle_Idle:
			{
				// This state resets cover, the down state, the roll, crouch and the rigidbody lock
				// together, and leaves ragdoll if it was on. It works as the return-to-normal
				// state.
				aimPos.x = 0.0f;
				animator.SetLayerWeight (1, 1.0f);
				animator.SetLayerWeight (6, 0.0f);
				animator.SetBool ("IsStopRU", true);
				animator.SetBool ("IsStopLU", true);
				animator.SetBool ("IsCrouch", false);

				SetStandingCollider (true);

				isRolling = false;
				isDown = false;
				isInCover = false;

				SetRigidbodyLock (false);

				if (isDead && m_bRagdoll)
					SetRagdoll (false, Vector3.zero, 1);
			}
			break;
        }

		// The aim offset is written back on every state change. States that do not set aimPos.x
		// keep the current local position unchanged.
		FSM_Aim.transform.localPosition = aimPos;

		// Rolling is played by its state name. Every other state uses the int overload of
		// CrossFade, which takes a state name hash, so iState is passed straight through as that
		// hash.
		if ( playRolling )
			animator.CrossFade( "Rolling", 0f );
		else
			animator.CrossFade (iState, 0f);

		// Stored only after the cross-fade, for the repeat check at the top.
		m_idxMotion = iState;
    }

	
	
	/// <summary>
	/// The gauge receives the value before m_fHP is set, and neither is clamped here.
	/// </summary>
	public void SetHealth(float health)
    {
        UX_NPCStatus status = gameObject.GetComponent<UX_NPCStatus>();
        if (status != null)
        {
            status.SetGaugeValue(health);
        }

        m_fHP = health;
	}

    /// <summary>
    /// The damage value is only logged and m_fHP is not changed. This method only drives cover
    /// exit, facing and the hit animation.
    /// </summary>
    public void HandleHit(Vector3 dir, float damage)
    {
		Debug.Log ("OnHit = " + damage);
        // Hits on dead players or while down produce no reaction. Being hit forces the
        // player out of cover before turning toward the hit.
        if (m_fHP <= 0)
            return;
        if (isDown == true)
            return;

        if (isInCover == true)
            SetCover(false, false);

        FaceTowards(dir);

        // The animator's IsDown bool is set at Monster_Hit_To_Down, before isDown is set at
        // Monster_Down_Idle. This check therefore also suppresses the hit animation during the
        // fall itself.
        if (animator.GetBool("IsDown") == false)
        {
			animator.CrossFade ("Hit", 0.0f);
			Debug.Log ("KB_Hit_HighFront_Med");
        }
    }

    /// <summary>
    /// Vector3.Angle returns 0 to 180. When the cross product points against up, the angle becomes
    /// 360 minus it, so a 90 on that side gives 270. A result above 359.9999 is shifted down by
    /// 360, so 360 minus 0.00005 becomes about -0.00005.
    /// </summary>
    public float GetSignedAngle(Vector3 from, Vector3 to)
    {
        float angle = Vector3.Angle(from, to);

        if (GetSideSign(from, to, Vector3.up) == -1)
        {
            angle = 360f - angle;
            if (angle > 359.9999f)
                angle -= 360f;

            return angle;
        }
        return angle;
    }
    /// <summary>
    /// Returns 1, -1 or 0 from the sign of the cross product projected on normal. Parallel or
    /// opposite vectors give 0, and GetSignedAngle then keeps the unsigned angle.
    /// </summary>
    public int GetSideSign(Vector3 A, Vector3 B, Vector3 normal)
    {
        Vector3 cross = Vector3.Cross(A, B);
        float sign = Vector3.Dot(cross, normal);

        if (sign > 0)
            return 1;
        else if (sign < 0)
            return -1;

        return 0;
    }
    public void TakeDamage(float fDamage, PlayerNode attackerNode, DAMAGETYPE type)
    {
        // Dead players and players with isSpawnProtected set take no damage at all.
        if (IsDead() == true)
            return;
        if (isSpawnProtected == true)
            return;

        // hitType is 2 for a hit of 500 or more and 1 otherwise, and it is passed on to Die.
        int hitType = fDamage >= 500 ? 2 : 1;
        m_fHP -= fDamage;
        // When m_bUser is not set, the node stops here: HP is lowered but there is no knockdown,
        // indicator, death, camera effect or gauge update through SetHealth.
        if (m_bUser == false)
            return;

        // Knocks the player down when HP is left strictly between 0 and 30, unless already down
        // or the player is in water. Falling to 0 or below goes to death instead.
        if (isDown == false && waterState == WATERSTATE.NONE && m_fHP > 0 && m_fHP < 30)
            SetDown(true, false);

        // Damage Direction Effect
        if (uxPlayer != null)
        {
			// Without an attacker the indicator points straight ahead at 0, and drowning always
			// forces 0.
			float angle = 0.0f;
			if (attackerNode != null) {
				// The angle is measured from the node's forward to the attacker. An attacker
				// directly behind gives 180, with side sign 0.
				Vector3 normVec = (attackerNode.GetPosition () - GetPosition ()).normalized;
				angle = GetSignedAngle (transform.forward, normVec);
			}
			if (type == DAMAGETYPE.DROWN) {
				angle = 0.0f;
			}

			uxPlayer.ShowHitIndicator (angle);
        }
        // Any value below 1 counts as dead and is clamped to 0. For example, HP 20 minus 19.6
        // leaves 0.4, which first passes the knockdown check above and then still reaches Die
        // here.
        if (m_fHP < 1)
        {
            m_fHP = 0;

            if (attackerNode != null)
                FaceTowards(attackerNode.GetPosition());

            Die(attackerNode, hitType, type);
        }

        // Weapon hits of 30 or less play the light hit effect, and larger ones play the damage
        // effect scaled by the amount. Every other damage type always uses the damage effect.
        // These effects run even after Die.
        if (type == DAMAGETYPE.WEAPON)
        {
            if (fDamage <= 30.0f)
            {
                if (cameraManager != null)
                {
                    cameraManager.PlayHitEffect();
                }
            }
            else
            {
                if (cameraManager != null)
                {
                    cameraManager.PlayDamageEffect(fDamage);
                }
            }
        }
        else
        {
            if (cameraManager != null)
            {
                cameraManager.PlayDamageEffect(fDamage);
            }

        }




        // The gauge is updated last, so it shows the value after any clamp to 0.
        SetHealth(m_fHP);
    }
}
