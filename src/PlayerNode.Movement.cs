/*
 * Drives a networked player's movement actions: the cover button, sprint, slide, vault, climb,
 * knockdown and recovery, switching cover side, and rigidbody locking. The input handlers
 * HandleCoverButton and SetSprint pick an action from the current motion index and state flags,
 * then call Slide, Vault or SetCover. A local action sets animator parameters, flags and camera
 * lerp endpoints, then sends a Photon RPC to the other clients. Each RPC handler finds the
 * PlayerNode by view ID and replays the action with remote set to true, or calls SetDown directly.
 * Entering cover reads lastHitObject, lastHitDistance and coverRayDirection, so these must be
 * current before SetCover(true) is called.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public partial class PlayerNode : Photon.MonoBehaviour
{
	/// <summary>
	/// Called with pressed true on press and false on release. A press near cover can enter cover
	/// and also marks a sprint as pending. A release rolls the player only if sprintPendingTimer is
	/// above zero at that moment.
	/// </summary>
	public void HandleCoverButton(bool pressed)
	{
		// Any water state other than zero ignores the input before isCoverButtonDown is touched, so
		// nothing here changes while in water.
		if (this.waterState > WATERSTATE.NONE)
		{
			return;
		}
		// Stored before the death check, so a dead player's button state still follows the input.
		this.isCoverButtonDown = pressed;
		if (this.IsDead())
		{
			return;
		}
		switch (this.m_idxMotion)
		{
		// During these knockdown, vault, slide and recovery motions the button has no effect
		// beyond isCoverButtonDown.
		case (int)MOTION.Monster_Down_Idle:
		case (int)MOTION.Rifle_Vault_1m:
		case (int)MOTION.Slide:
		case (int)MOTION.Monster_Down_To_Stand:
		case (int)MOTION.Monster_Hit_To_Down:
			break;
		// A press while in the sprint loop starts a slide. Slide checks the motion again itself.
		case (int)MOTION.Rifle_SprintLoop:
			if (pressed)
			{
				this.Slide(false);
			}
			break;
		default:
			if (this.isCrouched)
			{
				return;
			}
			if (this.isDown)
			{
				return;
			}
			if (this.isEnteringCover)
			{
				if (pressed)
				{
					this.SetCover(false, false);
				}
				return;
			}
			if (this.isInCover)
			{
				if (pressed)
				{
					// Forward input above 0.6 on a cover that allows vaulting goes over it. Any
					// other press leaves cover. SetSprint uses the same rule.
					if (this.moveInput.y > 0.6f && this.currentCover.IsVault())
					{
						this.Vault(false);
					}
					else
					{
						this.SetCover(false, false);
					}
				}
				return;
			}
			if (pressed)
			{
				// This check allows up to 4 units, but SetCover refuses a hit farther than 3. At a
				// distance of 3.5, for example, SetCover returns without entering cover, yet
				// isStoppingSprint is still set.
				if (!this.isInCover && !this.isCameraLerping && this.lastHitDistance <= 4f)
				{
					// Cover is entered only when x lies within ±0.6 and y is at least -0.6. An
					// input of (0.7, 0) or (0, -0.8) skips cover.
					if (!(this.moveInput.x > 0.6f || this.moveInput.x < -0.6f || this.moveInput.y < -0.6f))
					{
						this.SetCover(true, false);
						this.isStoppingSprint = true;
					}
				}
				// Reached on every press that gets this far, whether or not cover was entered.
				this.isSprintPending = true;
				this.sprintPendingTimer = 0f;
				return;
			}
			else if (this.sprintPendingTimer > 0f)
			{
				if (this.isAiming)
				{
					this.SetAim(false, false);
				}
				this.isSprintPending = false;
				this.sprintPendingTimer = 0f;
				// If the player is already in the Rolling motion, the roll is not restarted and
				// control falls through to break.
				if (this.m_idxMotion != (int)MOTION.Rolling)
				{
					this.animator.SetBool("IsRoll", true);
					this.isRolling = true;
					this.rollTimer = 0f;
					this.animator.speed = 1f;
					return;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Only enabling is refused for a dead player. Aiming, crouching, entering cover and being down
	/// block both enabling and disabling. While in cover, enabling acts like a cover-button press.
	/// </summary>
	public void SetSprint(bool enable)
	{
		if (enable && this.IsDead())
		{
			return;
		}
		if (this.isAiming)
		{
			return;
		}
		if (this.isCrouched)
		{
			return;
		}
		if (this.isEnteringCover)
		{
			return;
		}
		if (this.isDown)
		{
			return;
		}
		if (this.isInCover)
		{
			if (enable)
			{
				if (this.moveInput.y > 0.6f && this.currentCover.IsVault())
				{
					this.Vault(false);
				}
				else
				{
					this.SetCover(false, false);
				}
			}
			return;
		}
		// Reached for both enable and disable, so SprintIsPressed is written last with the
		// requested value.
		FsmBool fsmBool = this.FSM_Move.FsmVariables.GetFsmBool("SprintIsPressed");
		if (enable)
		{
			this.isSprinting = true;
			this.sprintStopTimer = 0f;
			this.animator.SetBool("IsSprint", true);
			// Sets the direction FSM's input magnitude to full while sprinting.
			this.FSM_Direction.FsmVariables.GetFsmFloat("InputMagnitude").Value = 1f;
		}
		else if (this.isSprinting)
		{
			// Disabling does not clear isSprinting here. It only raises isStoppingSprint.
			this.isStoppingSprint = true;
		}
		fsmBool.Value = enable;
	}

	/// <summary>
	/// Locally, a slide starts only from Rifle_SprintLoop and sets up the slide timer, camera and
	/// animator speed. With remote set to true, it skips those checks and that setup and only
	/// cross-fades to Slide.
	/// </summary>
	public void Slide(bool remote = false)
	{
		if (this.animator == null)
		{
			return;
		}
		if (!remote && this.m_idxMotion != (int)MOTION.Rifle_SprintLoop)
		{
			return;
		}
		if (!remote)
		{
			this.isSliding = true;
			this.slideTimer = 0f;
			// z is pinned to 0.2 and the end is start + (0, -1.2, 0.2). A start of (0, 1.6, 0.2)
			// gives an end of (0, 0.4, 0.4).
			this.cameraLocalStart = Camera.main.transform.localPosition;
			this.cameraLocalStart.z = 0.2f;
			this.cameraLocalEnd = this.cameraLocalStart + new Vector3(0f, -1.2f, 0.2f);
			if (this.animator != null)
			{
				this.animator.speed = 1.5f;
			}
		}
		if (this.animator != null)
		{
			this.animator.CrossFade("Slide", 0f);
		}
		if (remote)
		{
			return;
		}
		// Remote replays return above, so a received slide is never sent again.
		if (base.photonView.isMine)
		{
			base.photonView.RPC("OnSlideRPC", PhotonTargets.Others, new object[]
			{
				base.photonView.viewID
			});
		}
	}

	/// <summary>
	/// A negative view ID is ignored. The target is found through PhotonView.Find and replayed with
	/// remote set to true, so the remote branch sends no further RPC. OnVaultRPC and OnClimbRPC
	/// follow the same pattern.
	/// </summary>
	[PunRPC]
	private void OnSlideRPC(int viewID)
	{
		if (viewID < 0)
		{
			return;
		}
		Debug.Log("OnSlideRPC = " + viewID);
		PlayerNode component = PhotonView.Find(viewID).gameObject.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		component.Slide(true);
	}

	/// <summary>
	/// The remote branch only plays the vault animation. Locally, a vault happens only while in
	/// cover.
	/// </summary>
	private void Vault(bool remote = false)
	{
		if (remote)
		{
			this.animator.speed = 1.2f;
			this.isVaulting = true;
			this.animator.SetBool("IsVault", true);
			this.animator.CrossFade("Rifle_Vault_1m", 0f);
			return;
		}
		if (this.isInCover)
		{
			// SetCover(false) clears currentCover but leaves coverNormal, so the normal is still
			// valid for the turn and the 0.4-unit step below.
			this.SetCover(false, false);
			Quaternion quaternion = Quaternion.LookRotation(-this.coverNormal);
			this.SetFacingAngle(quaternion.eulerAngles.y, false);
			base.transform.eulerAngles = new Vector3(0f, quaternion.eulerAngles.y, 0f);
			Vector3 vector = base.transform.position;
			vector += this.coverNormal * 0.4f;
			base.transform.position = vector;
			this.animator.speed = 1.2f;
			this.isVaulting = true;
			this.animator.SetBool("IsVault", true);
			this.SetGravity(false);
			if (base.photonView.isMine)
			{
				base.photonView.RPC("OnVaultRPC", PhotonTargets.Others, new object[]
				{
					base.photonView.viewID
				});
				Debug.Log("Send OnVaultRPC = " + base.photonView.viewID);
			}
		}
	}

	[PunRPC]
	private void OnVaultRPC(int viewID)
	{
		if (viewID < 0)
		{
			return;
		}
		Debug.Log("OnVaultRPC = " + viewID);
		PlayerNode component = PhotonView.Find(viewID).gameObject.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		component.Vault(true);
	}

	/// <summary>
	/// The remote branch only lifts the player 0.5 units and plays Climb2m. Locally, a HIGH vault
	/// cover hit within 2 units refreshes coverAnchor and coverNormal. Otherwise the stored values
	/// from the last cover are used.
	/// </summary>
	public void Climb(bool remote = false)
	{
		if (remote)
		{
			base.transform.Translate(0f, 0.5f, 0f);
			this.animator.CrossFade("Climb2m", 0f);
			this.climbTimer = 0f;
			this.isClimbing = true;
			this.animator.speed = 1.2f;
			return;
		}
		if (this.m_idxMotion == (int)MOTION.Climb2m)
		{
			return;
		}
		CoverNode component = this.lastHitObject.GetComponent<CoverNode>();
		if (component != null && this.lastHitDistance <= 2f && component.GetVaultType() == CoverNode.VAULTTYPE.HIGH)
		{
			component.FindCover(base.transform.position, this.coverRayDirection);
			this.coverAnchor = component.GetCoverPosition();
			this.coverNormal = component.GetCoverNormal();
		}
		// A crouched player only stands up, and the climb does not start on this call.
		if (this.isCrouched)
		{
			this.ToggleCrouch();
			return;
		}
		// isClimbing is set by the climb itself, so a repeat call during the climb does nothing.
		if (this.isClimbing)
		{
			return;
		}
		Quaternion quaternion = Quaternion.LookRotation(-this.coverNormal);
		this.SetFacingAngle(quaternion.eulerAngles.y, false);
		base.transform.eulerAngles = new Vector3(0f, quaternion.eulerAngles.y, 0f);
		// Places the player 0.3 units along coverNormal from the anchor. Translate then lifts them
		// 0.5 in local space, and local up equals world up because the rotation was just set to
		// yaw only.
		Vector3 vector = this.coverAnchor;
		vector += this.coverNormal * 0.3f;
		base.transform.position = vector;
		base.transform.Translate(0f, 0.5f, 0f);
		this.animator.CrossFade("Climb2m", 0f);
		this.climbTimer = 0f;
		this.isClimbing = true;
		this.animator.speed = 1.2f;
		if (base.photonView.isMine)
		{
			base.photonView.RPC("OnClimbRPC", PhotonTargets.Others, new object[]
			{
				base.photonView.viewID
			});
			Debug.Log("RPC OnClimbRPC = " + base.photonView.viewID);
		}
	}

	[PunRPC]
	private void OnClimbRPC(int viewID)
	{
		if (viewID < 0)
		{
			return;
		}
		Debug.Log("OnClimbRPC = " + viewID);
		PlayerNode component = PhotonView.Find(viewID).gameObject.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		component.Climb(true);
	}

	/// <summary>
	/// A knockdown leaves cover, stops sprinting, plays Monster_Hit_To_Down at double speed, zeroes
	/// layer 1 and lowers the camera by 1. Standing up marks the player as recovering. It is sent
	/// to others whenever the view is owned locally, and the replay through OnDownRPC always passes
	/// instant as false.
	/// </summary>
	private void SetDown(bool down, bool instant = false)
	{
		Debug.Log("OnDown = " + down);
		if (this.animator == null)
		{
			return;
		}
		if (down)
		{
			this.animator.SetBool("IsDown", down);
			// Knockdown forces the player out of cover even while down. The local user
			// is turned to face the cover and moved 0.6 units out along its normal.
			if (this.isInCover || this.isEnteringCover)
			{
				// force is needed to get past SetCover's isDown guard. It also clears
				// isRunningOut, so the exit always resets the cover parameters and sends toWalk.
				this.SetCover(false, true);
				if (this.m_bUser)
				{
					Quaternion quaternion = Quaternion.LookRotation(-this.coverNormal);
					this.SetFacingAngle(quaternion.eulerAngles.y, false);
					base.transform.eulerAngles = new Vector3(0f, quaternion.eulerAngles.y, 0f);
					Vector3 vector = base.transform.position;
					vector += this.coverNormal * 0.6f;
					base.transform.position = vector;
				}
			}
			if (this.isSprinting)
			{
				this.SetSprint(false);
			}
			this.animator.speed = 2f;
			this.animator.CrossFade("Monster_Hit_To_Down", 0f);
			this.isDown = true;
			this.isStayingDown = true;
			this.animator.SetLayerWeight(1, 0f);
			this.cameraLocalStart = Camera.main.transform.localPosition;
			// The camera target is start + (0, -1, 0.2).
			this.cameraLocalEnd = this.cameraLocalStart + new Vector3(0f, -1f, 0.2f);
			if (this.m_bUser)
			{
				FxPro component = Camera.main.GetComponent<FxPro>();
				if (component != null && component.DOFEnabled)
				{
					component.DOFParams.FocalLengthMultiplier = 0.85f;
				}
				if (this.isAiming)
				{
					this.SetAim(false, true);
				}
			}
		}
		else
		{
			this.animator.speed = 2.5f;
			this.isStayingDown = false;
			this.downBlend = 1f;
			this.animator.SetBool("IsDown", false);
			this.isRecovering = true;
			// An instant recovery skips the blend. It clears isDown at once and restores animator
			// speed 1 and full weight on layer 1.
			if (instant)
			{
				this.isDown = false;
				this.isStayingDown = true;
				this.downBlend = 0f;
				this.animator.speed = 1f;
				this.animator.SetLayerWeight(1, 1f);
			}
			// Unlike the knockdown branch, this focal-length change is not limited to the local
			// user.
			FxPro component2 = Camera.main.GetComponent<FxPro>();
			if (component2 != null && component2.DOFEnabled)
			{
				component2.DOFParams.FocalLengthMultiplier = 0.25f;
			}
		}
		if (base.photonView.isMine)
		{
			base.photonView.RPC("OnDownRPC", PhotonTargets.Others, new object[]
			{
				base.photonView.viewID,
				down
			});
		}
		// Camera lock is toggled only for the local user, and not on an instant recovery.
		if (this.m_bUser && !instant)
		{
			this.SetCameraLock(down);
		}
	}

	[PunRPC]
	private void OnDownRPC(int viewID, bool bEnable)
	{
		if (viewID < 0)
		{
			return;
		}
		Debug.Log(string.Concat(new object[]
		{
			"OnDownRPC = ",
			viewID,
			" / ",
			bEnable
		}));
		PlayerNode component = PhotonView.Find(viewID).gameObject.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		component.SetDown(bEnable, false);
	}

	/// <summary>
	/// Writes AimAxis on the camera FSM and can send toAim first. SetCover uses 0.5 on cover entry.
	/// </summary>
	public void SetAim(float value, bool sendEvent = false)
	{
		if (this.FSM_Camera == null)
		{
			return;
		}
		if (sendEvent)
		{
			this.FSM_Camera.SendEvent("toAim");
		}
		this.FSM_Camera.FsmVariables.GetFsmFloat("AimAxis").Value = value;
	}

	/// <summary>
	/// Starts settling at the water surface. It resets the blend, turns off the swim collider and
	/// plays an impact effect at height 0 and bubbles at height -1, at the player's x and z.
	/// </summary>
	private void SettleAtSurface()
	{
		this.waterSettleBlend = 0f;
		this.isSettlingInWater = true;
		if (!this.isCameraShifting)
		{
			this.isCameraShifting = true;
		}
		if (this.isAiming)
		{
			this.SetAim(false, false);
		}
		this.SetSwimCollider(false);
		FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_WATER_IMPACT, new Vector3(base.transform.position.x, 0f, base.transform.position.z), null, 0f, 0f, 0f);
		FXManager.Instance.PlayEffect(FXManager.FXTYPE.FX_BUBBLE, new Vector3(base.transform.position.x, -1f, base.transform.position.z), null, 0f, 0f, 0f);
		this.soundNode.PlaySound(7, 1f, false, 35f);
	}

	/// <summary>
	/// Switches the move FSM to cover and picks the high or low entry clip for the chosen side. Any
	/// state other than COVER_L or COVER_R is only recorded in animState. Layer 1 is then zeroed
	/// and layer 6 set to full weight.
	/// </summary>
	private void PlayCoverAnimation(ANISTATE state)
	{
		this.FSM_Move.SendEvent("toCover");
		switch (state)
		{
		case ANISTATE.COVER_L:
			this.animator.SetBool((!this.isHighCover) ? "IsLoL" : "IsHiL", true);
			this.animator.CrossFade((!this.isHighCover) ? "CoverLo_Idle2CoverL" : "CoverHi_Idle2CoverL", 0f);
			break;
		case ANISTATE.COVER_R:
			this.animator.SetBool((!this.isHighCover) ? "IsLoR" : "IsHiR", true);
			this.animator.CrossFade((!this.isHighCover) ? "CoverLo_Idle2CoverR" : "CoverHi_Idle2CoverR", 0f);
			break;
		}
		this.animState = state;
		this.animator.SetLayerWeight(1, 0f);
		this.animator.SetLayerWeight(6, 1f);
	}

	public void ToggleCover()
	{
		this.SetCover(!this.isInCover, false);
	}

	/// <summary>
	/// Entering needs an animator, a live player that is not down (unless forced), slideTimer at
	/// most 1, and a hit CoverNode within 3 units whose FindCover succeeds and whose anchor is
	/// level with the player. Leaving resets cover state and starts the camera lerp back.
	/// </summary>
	public void SetCover(bool enable, bool force = false)
	{
		if (this.animator == null)
		{
			return;
		}
		if (this.isDead)
		{
			return;
		}
		if (!force)
		{
			if (this.isDown || this.isDead)
			{
				return;
			}
		}
		if (enable)
		{
			if (this.slideTimer > 1f)
			{
				return;
			}
			ANISTATE coverSide = ANISTATE.COVER_R;
			if (this.lastHitObject != null)
			{
				if (this.lastHitDistance > 3f)
				{
					return;
				}
				this.currentCover = this.lastHitObject.GetComponent<CoverNode>();
				if (this.currentCover != null)
				{
					if (!this.currentCover.FindCover(base.transform.position, this.coverRayDirection))
					{
						this.currentCover = null;
						return;
					}
					if (this.isAiming)
					{
						this.SetAim(false, false);
					}
					this.coverAnchor = this.currentCover.GetCoverPosition();
					this.coverNormal = this.currentCover.GetCoverNormal();
					// The magnitude of (dy, 0) is just |dy|. An anchor at 1.2 with the player at
					// 1.0 gives 0.2 and passes, while a gap of 0.3 or more is rejected.
					float magnitude = new Vector2(this.coverAnchor.y - base.transform.position.y, 0f).magnitude;
					if (magnitude >= 0.3f)
					{
						this.currentCover = null;
						return;
					}
					// A blend below 0.5 takes the left side. Anything else keeps the right side.
					if (this.currentCover.GetBlend() < 0.5f)
					{
						coverSide = ANISTATE.COVER_L;
					}
					if (this.currentCover.GetCoverType() == CoverNode.COVERTYPE.HIGH)
					{
						this.isHighCover = true;
					}
					else
					{
						this.isHighCover = false;
					}
				}
				else
				{
					return;
				}
				this.isEnteringCover = true;
				this.coverMoveTimer = 0f;
				this.baseAimEuler = this.lastHitObject.transform.eulerAngles;
				// If GetScreenAngle returns 90, the mirrored angle is 270, then 270 + 315 = 585,
				// and 585 mod 360 = 225. The body yaw becomes 230.
				float screenAngle = this.GetScreenAngle(Vector2.zero, new Vector3(this.coverNormal.x, this.coverNormal.z));
				screenAngle = 360f - screenAngle;
				float coverYaw = screenAngle + 135f + 180f;
				coverYaw %= 360f;
				if (this.isSprinting)
				{
					this.SetSprint(false);
				}
				Debug.Log("OnCover = " + enable);
				base.transform.eulerAngles = new Vector3(0f, coverYaw + 5f, 0f);
				this.baseAimEuler = base.transform.eulerAngles;
				this.animator.SetBool("IsRunOut", false);
				this.animator.speed = 2f;
				this.moveInput = Vector2.zero;
				this.isSliding = false;
			}
			else
			{
				// With no hit object, the call returns before PlayCoverAnimation and leaves
				// isInCover false.
				this.isInCover = false;
				return;
			}
			this.PlayCoverAnimation(coverSide);
			this.isSwitching = true;
			this.SetAim(0.5f, false);
			this.SetRigidbodyLock(true);
		}
		else
		{
			// The exit speed is 1.6 when there is no current cover, otherwise 1.5 for high cover
			// and 1.8 for low cover.
			float exitSpeed = 1.6f;
			this.animState = ANISTATE.COVER_R;
			this.isSwitching = true;
			this.SetAim(false, false);
			this.SetRigidbodyLock(false);
			if (this.currentCover != null)
			{
				// The player runs out when the cover reports itself occupied, unless the next
				// cover is aimed or the exit is forced. A run-out keeps the side parameters set
				// and does not send toWalk.
				this.isRunningOut = this.currentCover.IsOccupied();
				if (this.currentCover.IsNextAimed())
				{
					this.isRunningOut = false;
				}
				if (force)
				{
					this.isRunningOut = false;
				}
				this.runOutTimer = 0f;
				if (this.isRunningOut)
				{
					this.animator.SetBool("IsRunOut", true);
				}
				exitSpeed = ((!this.isHighCover) ? 1.8f : 1.5f);
			}
			if (!this.isRunningOut)
			{
				this.animator.SetBool("IsHiR", false);
				this.animator.SetBool("IsHiL", false);
				this.animator.SetBool("IsLoR", false);
				this.animator.SetBool("IsLoL", false);
				this.animator.SetBool("IsAim", false);
				this.animator.SetBool("IsAimTop", false);
				this.animator.SetBool("IsWalk", false);
				this.animState = ANISTATE.FINISH;
				this.FSM_Move.SendEvent("toWalk");
			}
			this.currentCover = null;
			this.isInCover = false;
			this.isSwitchingCoverSide = false;
			this.isEnteringCover = false;
			this.isCameraLerping = true;
			this.coverMoveTimer = 0f;
			this.isClearingOldCoverSide = false;
			this.cameraLocalStart = Camera.main.transform.localPosition;
			this.cameraLocalEnd = new Vector3(0f, 0f, 0.2f);
			this.animator.speed = exitSpeed;
		}
		// On entry this sets isInCover to true while isEnteringCover is also true.
		this.isInCover = enable;
	}

	/// <summary>
	/// Ignored during cover entry clips and while aiming or while aimDirty is set. The same side
	/// updates the cover's walk type and IsWalk. A new side releases occupancy and starts a side
	/// switch.
	/// </summary>
	private void SetCoverDirection(ANISTATE direction)
	{
		switch (this.m_idxMotion)
		{
		case (int)MOTION.CoverLo_Idle2CoverL:
		case (int)MOTION.CoverHi_Idle2CoverL:
		case (int)MOTION.CoverHi_Idle2CoverR:
		case (int)MOTION.CoverLo_Idle2CoverR:
			return;
		}
		if (this.isAiming || this.aimDirty)
		{
			return;
		}
		if (this.animState == direction)
		{
			if (this.lastHitObject != null && this.currentCover != null)
			{
				if (!this.isSwitchingCoverSide)
				{
					// While a side switch is in progress, the walk type is NONE instead of the
					// direction.
					this.currentCover.SetWalkType((direction != ANISTATE.COVER_R) ? CoverNode.WALKTYPE.LEFT : CoverNode.WALKTYPE.RIGHT);
				}
				else
				{
					this.currentCover.SetWalkType(CoverNode.WALKTYPE.NONE);
				}
				if (!this.currentCover.IsOccupied())
				{
					// IsWalk is held false during the low cover-to-cover switch motions and set
					// true otherwise.
					switch (this.m_idxMotion)
					{
					case (int)MOTION.CoverLo_CoverR2CoverL:
					case (int)MOTION.CoverLo_CoverL2CoverR:
						this.animator.SetBool("IsWalk", false);
						break;
					default:
						this.animator.SetBool("IsWalk", true);
						break;
					}
				}
			}
			return;
		}
		if (this.currentCover != null)
		{
			this.currentCover.SetOccupied(false, true);
		}
		this.animator.SetBool("IsWalk", false);
		// If a low switch motion is already playing, only occupancy and IsWalk change, and
		// animState stays the same.
		switch (this.m_idxMotion)
		{
		case (int)MOTION.CoverLo_CoverR2CoverL:
		case (int)MOTION.CoverLo_CoverL2CoverR:
			break;
		default:
		{
			bool lowRight = false;
			if (!this.isHighCover && direction == ANISTATE.COVER_R)
			{
				lowRight = true;
			}
			if (lowRight)
			{
				// The yaw is offset from baseAimEuler by 180 for low cover on the right and by 120
				// otherwise. A base of 230 with low cover on the right gives 410, which Unity
				// treats as 50.
				base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, this.baseAimEuler.y + 180f, base.transform.eulerAngles.z);
			}
			else
			{
				base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, this.baseAimEuler.y + 120f, base.transform.eulerAngles.z);
			}
			Debug.Log("OnCoverDirection = " + direction);
			switch (direction)
			{
			case ANISTATE.COVER_L:
				this.animator.SetBool((!this.isHighCover) ? "IsLoL" : "IsHiL", true);
				this.isSwitching = true;
				break;
			case ANISTATE.COVER_R:
				this.animator.SetBool((!this.isHighCover) ? "IsLoR" : "IsHiR", true);
				this.isSwitching = true;
				break;
			}
			this.animState = direction;
			this.isClearingOldCoverSide = true;
			this.coverTimer = 0f;
			this.isSwitchingCoverSide = true;
			// The cooldown is 0.9 for low cover and 0.77 for high cover.
			this.cooldownRemaining = ((!this.isHighCover) ? 0.9f : 0.77f);
			break;
		}
		}
	}

	/// <summary>
	/// Locking freezes X and Z position and all rotation, leaving vertical movement free. Unlocking
	/// keeps only rotation frozen.
	/// </summary>
	public void SetRigidbodyLock(bool locked)
	{
		// Only the local user's rigidbody is frozen. isRigidbodyLocked is left unchanged for other
		// players.
		if (!this.m_bUser)
		{
			return;
		}
		Rigidbody component = base.GetComponent<Rigidbody>();
		if (component != null)
		{
			if (locked)
			{
				component.constraints = RigidbodyConstraints.FreezePositionX;
				component.constraints |= RigidbodyConstraints.FreezePositionZ;
				component.constraints |= RigidbodyConstraints.FreezeRotation;
			}
			else
			{
				component.constraints = RigidbodyConstraints.FreezeRotation;
			}
		}
		this.isRigidbodyLocked = locked;
	}
}
