/*
 * Handles the local player's aiming, look input, recoil, cover probing and aim-assist targeting
 * for a networked character. SetAim(bool) first filters requests through state flags, then takes
 * one of three paths: free aim, top aim over low cover, or side aim around a cover edge. Each path
 * records camera start and end offsets, sets aimDirty, and sets animator bools for later frames to
 * consume. UpdateCoverRaycast advances its timers with Time.deltaTime, so it expects a per-frame
 * call; it looks ahead for a CoverNode and steps the cover slide, camera lerp, side-switch
 * cooldown and run-out, and the slide and camera lerp share coverMoveTimer. UpdateTarget decides
 * hasAimAssist, and UpdateFireInput turns that into the fire button state.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
public partial class PlayerNode : Photon.MonoBehaviour
{
	//-------------------------------------------------------------------------
	public void FreezeRigidbody()
	{
		// If no Rigidbody is attached, nothing happens; FreezeAll locks both position and
		// rotation.
		var rigidbody = GetComponent<Rigidbody>();
		if( rigidbody!=null )
		{
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}

	//-------------------------------------------------------------------------
	public void SetGravity( bool enabled )
	{
		var rigidbody = GetComponent<Rigidbody>();
		if( rigidbody!=null )
		{
			rigidbody.useGravity = enabled;
		}
	}

	//-------------------------------------------------------------------------
	public void ToggleAim()
	{
		// This goes through every check in SetAim, so the toggle can be refused and isAiming then
		// stays as it was.
		SetAim( !isAiming );
	}

	//-------------------------------------------------------------------------
	public void SetAim( bool bAim, bool bByPass=false )
	{
		// These checks apply even with bByPass. Sliding blocks only aiming in, so aiming out still
		// works mid-slide.
		if( !m_bUser )
			return;
		if( ( gearManager == null ) )
			return;
		if( waterState >= WATERSTATE.WATER )
			return;
		if( IsDead() )
			return;
		if( bAim && m_idxMotion==(int)MOTION.Slide )
			return;

		// bByPass skips only this block, so a bypassed call with the current value reruns the
		// whole setup.
		if( !bByPass )
		{
			if( isDown )
				return;
			if( isAiming == bAim )
				return;
			
			if( isHolstering || isSwitchingGear )
				return;
			if( isFiring )
				return;

			if( m_idxMotion==(int)MOTION.Rifle_SprintLoop )
				return;
		}

		// aimFov is set on aim-out too; the sniper branch lowers it to 10.
		aimFov = 45.0f;

		// For a sniper, FSM_Camera is disabled on both aim-in and aim-out, while the overlay and
		// cameraManager follow bAim.
		if( gearManager.GetActiveGearType()==GearManager.GEARTYPE.SNIPER )
		{
			FSM_Camera.enabled = false;
			aimFov = 10.0f;

			if( uxPlayer!=null )
				uxPlayer.SetScopeOverlay( bAim );

			if( cameraManager!=null )
				cameraManager.SetAim( bAim );
		}

		// In free aim the camera start keeps its current local position with x zeroed, and the end
		// sits 0.3 to the right; for example, local (0.4, 1.6, -2) gives start (0, 1.6, -2) and
		// end (0.3, 1.6, -2).
		if( !isInCover )
		{
			aimType = AIMTYPE.NONE;
			aimDirty = true;

			if( bAim )
			{
				sideAimDelay = 0.0f;
				aimBlend = 0.0f;
				cameraLocalStart = Camera.main.transform.localPosition;
				cameraLocalStart.x = 0;
				cameraLocalEnd = cameraLocalStart + new Vector3( 0.3f, 0.0f, 0.0f );
			}

			SetAim( (bAim) ? 1.0f : 0.0f, bAim );

			if( animator!=null )
				animator.SetBool( "IsAim", bAim );

			isAiming = bAim;
		}
		else
		{
			Vector3		sideOffset = coverNormal;
			Vector3		pivotPos = Vector3.zero;

			// With no currentCover, control falls through to the side-aim block.
			if( currentCover!=null )
			{
				// High cover applies the weight only in the occupied, not-next-aimed case, which
				// is exactly the case that goes on to side aim; low cover always applies it.
				if( isHighCover )
				{
					if( currentCover.IsOccupied() && !currentCover.IsNextAimed() )
						SetAim( (bAim) ? 1.0f : 0.0f, false );
				}
				else
				{
					SetAim( (bAim) ? 1.0f : 0.0f, false );
				}

				// Top aim is chosen when the cover is free or next-aimed; this branch always
				// returns.
				if( !currentCover.IsOccupied() || currentCover.IsNextAimed() )
				{
					// In high cover, nothing changes state here. The early return still prevents
					// the side-aim path from running.
					if( !isHighCover )
					{
						aimType = AIMTYPE.TOP;
						isAiming = bAim;
						aimDirty = true;

						if(bAim)
							aimBlend = 0.0f;

						if( animator!=null )
							animator.SetBool( "IsAimTop", bAim );

						if( bAim )
						{
							// COVER_R moves the camera 0.2 to the right; the other side moves it
							// 0.6 and turns the body to baseAimEuler.y + 120.
							if( animState == ANISTATE.COVER_R )
							{
								pivotPos = new Vector3( 0.2f, 0, 0 );
							}
							else
							{
								pivotPos = new Vector3( 0.6f, 0, 0 );
								transform.eulerAngles = new Vector3( transform.eulerAngles.x
																	, baseAimEuler.y + 120f
																	, transform.eulerAngles.z );
							}

							cameraLocalStart = Camera.main.transform.localPosition;
							cameraLocalEnd = cameraLocalStart + pivotPos;

							// For a sniper the end z becomes an absolute 1.2, not an offset from
							// the start.
							if( gearManager.GetActiveGearType()==GearManager.GEARTYPE.SNIPER )
							{
								cameraLocalEnd.z = 1.2f;
							}
						}
						else
						{
							transform.eulerAngles = new Vector3( transform.eulerAngles.x
																	, baseAimEuler.y
																	, transform.eulerAngles.z );

							Debug.Log( "OnAim = " + baseAimEuler.y + "/" + transform.eulerAngles.y );
						}
					}

					return;
				}
			}

			{
				aimType = AIMTYPE.SIDE;

				if( animator!=null )
					animator.SetBool( "IsAimTop", false );

				if( bAim )
				{
					sideAimStart = transform.position;
					// Worked ends with pivot (0.5, -0.5, 0): COVER_R gives (0.5, -0.5, 0.2); the
					// other side gives (-1.0, -0.5, 0.2), or (-1.5, -0.5, 0.2) with a sniper.
					cameraLocalStart = (animState==ANISTATE.COVER_R) ? ( new Vector3( 0,0,0.2f ) ) : ( new Vector3( -1.5f,0,0.2f ) );

					if( animState==ANISTATE.COVER_R )
					{
						// coverNormal is turned 90 degrees about the up axis toward the aiming
						// side, and sideAimEnd sits that far from sideAimStart.
						sideOffset = Quaternion.AngleAxis( -90, Vector3.up )*sideOffset;
						pivotPos = new Vector3( 0.5f,-0.5f, 0.0f );
					}
					else
					{
						sideOffset = Quaternion.AngleAxis( 90, Vector3.up )*sideOffset;
						pivotPos = new Vector3( 0.5f,-0.5f, 0.0f );
						if( gearManager.GetActiveGearType()==GearManager.GEARTYPE.SNIPER )
						{
							pivotPos.x -= 0.5f;
						}
						// Only the non-right side gets the 0.2 side-aim delay.
						sideAimDelay = 0.2f;
					}

					sideAimEnd = sideAimStart + sideOffset;

					cameraLocalEnd = cameraLocalStart + pivotPos;
				}
				else if( isHighCover )
				{
					transform.eulerAngles = new Vector3( transform.eulerAngles.x
														, baseAimEuler.y
														, transform.eulerAngles.z );

				}
				else
				{
					if( animState==ANISTATE.COVER_R )
					{
						transform.eulerAngles = new Vector3( transform.eulerAngles.x
															, baseAimEuler.y - 45.0f
															, transform.eulerAngles.z );
					}
					else
					{
						transform.eulerAngles = new Vector3( transform.eulerAngles.x
																, baseAimEuler.y + 30f
																, transform.eulerAngles.z );
					}
				}

				if( animator!=null )
					animator.SetBool( "IsAim", bAim );

				isAiming = bAim;
				aimDirty = true;
			}
		}
	}

	//-------------------------------------------------------------------------
	void BeginAimTransition( bool bAim )
	{
		aimTransitionPending = true;

		// Aiming in gives a target of 0 and aiming out gives 1, and isAiming changes at once
		// rather than when the transition ends.
		aimTransitionTarget = (bAim) ? ( 0.0f ) : ( 1.0f );
		isAiming = bAim;
	}

	//-------------------------------------------------------------------------
	public void ApplyLookInput( Vector2 moveAxis )
	{
		if( isDead )
			return;

		// Example with aimSensitivity 1 and input (10, 4): not aiming gives (1.5, 0.6), aiming a
		// rifle gives (1.05, 0.42), and aiming a sniper gives (0.15, 0.06).
		float AIM_SENS = 0.15f;

		moveAxis *= AIM_SENS;

		if( isAiming && gearManager!=null )
		{
			if( gearManager.GetActiveGearType()==GearManager.GEARTYPE.SNIPER )
			{
				moveAxis *= 0.1f;
			}
			else
			{
				moveAxis *= 0.7f;
			}
		}
		moveAxis *= aimSensitivity;

		// Both axes are negated on iOS and Android unless invertLook is set; elsewhere invertLook
		// has no effect here.
		if( Application.platform==RuntimePlatform.IPhonePlayer
		   || Application.platform==RuntimePlatform.Android )
		{
			if( !invertLook )
			{
				moveAxis.x = -moveAxis.x;
				moveAxis.y = -moveAxis.y;
			}
		}

		// Horizontal input turns yaw and vertical input turns pitch, with no clamping here.
		Vector3 v = FSM_Look.gameObject.transform.localEulerAngles;
		v.x += moveAxis.y;
		v.y += moveAxis.x;
		FSM_Look.gameObject.transform.localEulerAngles = v;
	}
	
	//-------------------------------------------------------------------------
	void ApplyRecoil()
	{
		isRecoiling = true;
		recoilTimer = 0.0f;
		// The integer Random.Range excludes its max, so the kick x is 3 to 6 and y is -3 to 2; a
		// jitter of up to 0.2 degrees is applied at once.
		recoilKick = new Vector2( Random.Range( 3, 7 ), Random.Range( -3, 3 ) );

		Vector3 v = FSM_Look.gameObject.transform.localEulerAngles;
		v.x -= Random.Range( -0.2f, 0.2f );
		v.y += Random.Range( -0.2f, 0.2f );
		FSM_Look.gameObject.transform.localEulerAngles = v;
	}

	//-------------------------------------------------------------------------
	void UpdateCoverRaycast()
	{
		// The probe starts 0.8 above the feet. In cover it points into the cover, starts one
		// coverNormal back from it, and is shifted 0.4 sideways on the right side or 0.35 on the
		// left.
		Vector3	pos = transform.position + new Vector3( 0, 0.8f, 0 );
		Vector3	posNormal = pos;
		Vector3	dir = transform.forward;

		RaycastHit	hit;

		switch( animState )
		{
		case ANISTATE.COVER_L:
		case ANISTATE.COVER_R:
			dir = -coverNormal;
			pos -= dir;

			Vector3 right = coverNormal;
			if( animState==ANISTATE.COVER_R )
			{
				right = Quaternion.AngleAxis( -90, Vector3.up)*right;
			}
			else
			{
				right = Quaternion.AngleAxis(  90, Vector3.up)*right;
			}
			if( animState==ANISTATE.COVER_R )
			{
				pos += right*0.4f;
			}
			else
			{
				pos += right*0.35f;
			}
			break;
		}
		// This end point is used only for the debug line, and a hit replaces it with hit.point.
		posNormal += dir * 20;

		if( currentCover!=null && currentCover.IsOccupied() )
		{
			if( animator!=null )
			{
				animator.SetBool( "IsWalk", false );
			}
		}
		bool	bCoverBack = false;
		coverRayDirection = dir;
		if( Physics.Raycast( pos, dir, out hit, 100.0f ) )
		{
			lastHitObject = hit.collider.gameObject;
			lastHitDistance = hit.distance;

			posNormal = hit.point;

			// A cover candidate counts only within 3 units and while not in cover. Otherwise
			// SetVisible(false) hides the effects on every call.
			if( lastHitDistance <= 3.0f && !isInCover )
			{
				CoverNode		eNode = lastHitObject.GetComponent<CoverNode>();
				if( eNode!=null )
				{
					if( eNode.FindCover( transform.position, coverRayDirection ))
					{
						Vector3		vecPoint = eNode.GetCoverPosition();
						Debug.DrawLine( vecPoint, vecPoint + new Vector3( 0, 2, 0 ) );
						if( coverEffects != null )
						{
							coverEffects.SetCover( eNode);
							coverEffects.UpdatePosition(vecPoint);
							bCoverBack = true;
						}

					}
				}
			}
		}

		if( coverEffects != null )
		{
			coverEffects.SetVisible(bCoverBack);
		}
		Debug.DrawLine( pos, posNormal );
		Debug.DrawLine( FSM_Gun.transform.position, GetHitPoint() );
		if( isEnteringCover )
		{
			// The timer grows 1.8 per second and reaches 1 after about 0.56 s. It is also the Lerp
			// factor from the current position, so the approach speeds up and lands on the anchor,
			// keeping y.
			coverMoveTimer += Time.deltaTime * 1.8f;

			transform.position = Vector3.Lerp( transform.position, new Vector3( coverAnchor.x, transform.position.y, coverAnchor.z ), coverMoveTimer );

			if( coverMoveTimer >= 1.0f )
			{
				isEnteringCover = false;
				coverMoveTimer = 0.0f;

				// On arrival at left cover, yaw becomes base +150 in high cover or base +225 in
				// low cover.
				if( animState == ANISTATE.COVER_L )
				{
					if( isHighCover )
					{
						transform.eulerAngles = new Vector3( transform.eulerAngles.x
															 , baseAimEuler.y + 150
															 , transform.eulerAngles.z );
					}
					else
					{
						transform.eulerAngles = new Vector3( transform.eulerAngles.x
															 , baseAimEuler.y + 225
															 , transform.eulerAngles.z );
					}
				}

				// If the cover button is held and the cover is occupied, SetCover(false, false)
				// runs once the slide ends.
				if( isCoverButtonDown && (currentCover!=null)){
					if(currentCover.IsOccupied() )
					{
						SetCover( false, false );
					}
				}
			}

			// The aim weight is zeroed on each frame while the timer is between 0.15 and 1; the
			// reset above leaves it at 0 on the final frame.
			if( coverMoveTimer >= 0.15f )
			{
				SetAim( 0.0f, false );
			}

		}

		if( isCameraLerping )
		{
			// This shares coverMoveTimer with the cover-entry slide above, so the timer advances in both
			// branches when both flags are set.
			coverMoveTimer += Time.deltaTime;

			if( coverMoveTimer >= 1.0f )
			{
				if( animator!=null )
				{
					animator.speed = 1.0f;
				}
				isCameraLerping = false;
			}

			// Vector3.Lerp clamps t, so overshooting 1 lands exactly on cameraLocalEnd.
			Camera.main.transform.localPosition = Vector3.Lerp( cameraLocalStart, cameraLocalEnd, coverMoveTimer );
		}

		if( isSwitchingCoverSide )
		{
			cooldownRemaining -= Time.deltaTime;
			if( cooldownRemaining <= 0.0f )
			{
				cooldownRemaining = 0.0f;
				isSwitchingCoverSide = false;
			}
		}

		if( isRunningOut )
		{
			// The run-out resets run after 0.4 s of frames.
			runOutTimer += Time.deltaTime;
			if( runOutTimer >= 0.4f )
			{
				isRunningOut = false;
				runOutTimer = 0.0f;

				if( animator!=null )
				{
					animator.SetBool( "IsHiR",false );
					animator.SetBool( "IsHiL",false );
					animator.SetBool( "IsLoR",false );
					animator.SetBool( "IsLoL",false );
					animator.SetBool( "IsAim",false );
					animator.SetBool( "IsAimTop",false );

					animator.SetBool( "IsWalk",false );
					animator.SetBool( "IsRunOut",false );
				}

				// All cover and aim animator bools are cleared first. If the cover button is still
				// held, HandleCoverButton(true) starts cover again.
				animState = ANISTATE.FINISH;
				FSM_Move.SendEvent( "toWalk" );

				if( isCoverButtonDown )
				{
					HandleCoverButton( true );
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	private void UpdateTarget()
	{
		if( gearManager == null )	return;

		Transform		t = FSM_Gun.transform;

		// These points feed only the debug lines and start one unit behind the gun.
		Vector3 linF = t.position - t.forward*1f;
		Vector3 lineF1 = linF + t.forward*2 - FSM_Gun.transform.right * 1.5f;
		Vector3 lineF2 = lineF1 + new Vector3 (0, 1f, 0);

		Vector3 lineR1 = lineF1  + t.right * 3f;
		Vector3 lineR2 = lineR1  + new Vector3 (0, 1f, 0);

		Debug.DrawLine( linF, lineF1, Color.blue);
		Debug.DrawLine( linF, lineF2, Color.blue);

		Debug.DrawLine( linF, lineR1, Color.red);
		Debug.DrawLine( linF, lineR2, Color.red);

		Vector3		dir = ( GetHitPoint() - FSM_Gun.transform.position ).normalized;
		RaycastHit	hit;
	
		GameObject		gHitObj = null;

		// Inverting the two layer bits makes the ray hit every layer except UI and Ignore Raycast.
		int	layerMask = 1 << LayerMask.NameToLayer( "UI" );
		layerMask |= 1 << LayerMask.NameToLayer( "Ignore Raycast" );
		layerMask = ~layerMask;
		if( Physics.Raycast( FSM_Gun.transform.position, dir, out hit, 100.0f, layerMask ) )
		{
			// The target comes from the FSM_Aim "HitObject" variable, not from hit.collider, so a
			// ray miss leaves gHitObj null whatever that variable holds.
			gHitObj = FSM_Aim.FsmVariables.GetFsmGameObject( "HitObject" ).Value;
			lastHitPoint = hit.point;
		}

		if( gHitObj!=null )
		{
			hasAimAssist = false;

			// Assist candidates are recognized by GameObject name only.
			switch( gHitObj.name )
			{
				case "soldier_1":
				case "prefSoldier_ru":
					hasAimAssist = true;
					break;
			}
			if( hasAimAssist )
			{
				currentTarget = gHitObj;

				PlayerNode		node = currentTarget.GetComponent<PlayerNode>();
				if( node!=null )
				{
					// This returns early and leaves currentTarget set while assist is off.
					if( node.IsPlayingSpecialMotion() || node==this )
					{
						hasAimAssist = false;
						return;
					}

					if( gearManager.GetActiveGearType()==GearManager.GEARTYPE.SHOTGUN )
					{
						// Shotgun assist reaches only 10 units.
						if( ( GetPosition() - node.GetPosition() ).magnitude > 10.0f )
						{
							hasAimAssist = false;
							return;
						}
					}
					
					// The Photon owner's nickname replaces the node's player name when that player
					// is found.
					targetName = node.GetPlayerName();
					PhotonView	pv = node.gameObject.GetComponent<PhotonView>();
					if( pv!=null )
					{
						PhotonPlayer p = PhotonPlayer.Find( pv.ownerId );
						if( p!=null )
						{
							targetName = p.NickName;
						}
					}

					if( PlayerManager.inst.CanDamageBetween( actorNr, node.actorNr) )
					{
						hasAimAssist = false;
					}
					
					if( isAutoShoot )
					{
						if( gearManager.GetActiveGearType()==GearManager.GEARTYPE.SNIPER )
						{
							// With auto-shoot, a sniper gets assist only once fully zoomed, meaning
							// aimBlend has reached 1.
							if( !IsAim() || aimBlend<1.0f )
							{
								hasAimAssist = false;
							}
						}

					}
				}
			}
			else
			{
				currentTarget = null;
			}
		}
		else
		{
			currentTarget = null;
			hasAimAssist = false;
		}

	}

	//-------------------------------------------------------------------------
	void UpdateFireInput()
	{
		// Only auto-shoot mode drives the button. Losing assist resets it to MAX only when FIRE
		// was the active button, leaving any other button alone.
		if( !isAutoShoot )
		{
			return;
		}

		if( hasAimAssist )
		{
			if( uxPlayer!=null )
			{
				uxPlayer.SetActiveButton( UX_Player.GAMEBUTTON.FIRE );
			}
		}
		else
		{
			if( uxPlayer!=null && uxPlayer.GetActiveButton()==UX_Player.GAMEBUTTON.FIRE )
			{
				uxPlayer.SetActiveButton( UX_Player.GAMEBUTTON.MAX );
			}
		}
	}

	//-------------------------------------------------------------------------
	void HandleMotionChange()
	{
		// Each call made while in the forward rifle run loop adds 400 heat.
		switch( m_idxMotion )
		{
		case (int)MOTION.Rifle_RunFwdLoop:
			if( gearManager!=null )
			{
				gearManager.AddHeat( 400.0f );
			}
			break;
		}
	}
}
