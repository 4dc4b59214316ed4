/*
 * Advances the timed states of a networked player character once per frame and holds its setup and
 * accessor methods. Each state is a bool flag paired with a timer or blend value. Update adds
 * Time.deltaTime to it, writes the animator, camera or transform from it, and clears the flag when
 * a threshold is reached. Spawn protection, holstering and grenade throws advance on every
 * instance. All later blocks run only where m_bUser is set, which SetAsLocalUser does while adding
 * the local-only components and registering the player with the game and network managers. Several
 * blocks write Camera.main's local position and field of view in turn, so a later block in the
 * same frame overwrites an earlier one.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public partial class PlayerNode : Photon.MonoBehaviour
{
    private void Update()
    {
        // Spawn protection lasts 5 seconds of accumulated frame time. On expiry the standard
        // shader is applied again. shaderManager is added in SetAsLocalUser, and the null check
        // skips the shader change on instances where it was never set.
        if (isSpawnProtected)
        {
            spawnProtectTimer += Time.deltaTime;
            if (spawnProtectTimer >= 5.0f)
            {
                spawnProtectTimer = 0.0f;
                isSpawnProtected = false;
                if (shaderManager != null)
                {
                    shaderManager.ApplyShader(ShaderManager.SHADERTYPE.STANDARD, false);
                }
            }
        }

        // Holstering lasts 1.0 s. The gear switch fires once, on the first frame progress reaches
        // 0.7, because isSwitchingGear is cleared right after it. isHolstering stays set until
        // 1.0. At 60 fps that is roughly frame 42 for the switch and frame 60 for the end.
        if (isHolstering)
        {
            holsterProgress += Time.deltaTime;
            if (holsterProgress >= 0.7f)
            {
                if (isSwitchingGear)
                {
                    if (gearManager != null)
                    {
                        gearManager.SwitchActiveGear();
                    }
                    if (isInCover)
                    {
                        animator.speed = 2.0f;
                    }
                    // SwitchActiveGear is called just before this check, so Reload runs only if the
                    // gear manager reports reloading afterwards.
                    if (gearManager != null && gearManager.IsReloading())
                    {
                        Reload();
                    }
                    isSwitchingGear = false;
                }
                if (holsterProgress >= 1.0f)
                {
                    isHolstering = false;
                    holsterProgress = 0.0f;
                }
            }
        }      

        // The grenade flag clears 1.2 s after it is set. Only the flag and the timer are reset
        // here.
        if (isThrowingGrenade)
        {
            grenadeTimer += Time.deltaTime;
            if (grenadeTimer >= 1.2f)
            {
                grenadeTimer = 0.0f;
                isThrowingGrenade = false;
            }
        }      

        // Instances without m_bUser stop here. On those instances every state below, such as
        // reload, recoil, sprint, down and vault, never advances in this method.
        if ( m_bUser == false )
        {
            return;
        }

        UpdateCoverRaycast();
        UpdateTarget();
        UpdateFireInput();
        UpdateDetection();
        UpdateWaterState();
        HandleMotionChange();

        // FINISH is set when the down state ends further below, so this block runs on the
        // following frame. It slides camera x back to 0 at 4 units per second. Over 1 s it raises
        // layer 1 weight and lowers layer 6 so the two always sum to 1. It then returns animState
        // to NONE.
        switch (animState)
        {
            case ANISTATE.FINISH:
                Vector3 wPos = Camera.main.transform.localPosition;
                wPos.x += Time.deltaTime * 4.0f;
                if (wPos.x >= 0.0f)
                {
                    wPos.x = 0.0f;
                    isSwitching = false;
                }
                Camera.main.transform.localPosition = wPos;

                coverTimer += Time.deltaTime;
                if (coverTimer >= 1.0f)
                {
                    // coverTimer is clamped to 1 before the final write so the layers end exactly
                    // at 1 and 0. It is then zeroed because the old-cover-side block below shares
                    // the same timer.
                    coverTimer = 1.0f;
                    animator.SetLayerWeight(1, coverTimer);
                    animator.SetLayerWeight(6, 1.0f - coverTimer);
                    coverTimer = 0.0f;
                    animState = ANISTATE.NONE;
                }
                else
                {
                    animator.SetLayerWeight(1, coverTimer);
                    animator.SetLayerWeight(6, 1.0f - coverTimer);
                }
                break;
        }


        // This block shares coverTimer with the FINISH block and acts after 0.1 s. If animState is
        // neither cover side at that moment, only the flag and the timer are reset.
        if (isClearingOldCoverSide) {
			coverTimer += Time.deltaTime;
			// The bool to clear depends on the cover side and on isHighCover. COVER_L clears a
			// ...R flag and COVER_R clears a ...L flag.
			if( coverTimer >= 0.1f ) {
				switch(animState ) {
					case ANISTATE.COVER_L:
						animator.SetBool((isHighCover)?("IsHiR"):("IsLoR"), false );
					break;
					
					case ANISTATE.COVER_R:
						animator.SetBool((isHighCover)?("IsHiL"):("IsLoL"), false );
					break;
				}
				coverTimer = 0.0f;
				isClearingOldCoverSide = false;
			}
		}

        // Camera x slides to 0 for COVER_R and to -1.5 for every other state, at 4 units per
        // second. Going from 0 to -1.5 takes 0.375 s.
        if (isSwitching)
        {
            Vector3 wPos = Camera.main.transform.localPosition;
            if (animState == ANISTATE.COVER_R)
            {
                wPos.x += Time.deltaTime * 4.0f;
                if (wPos.x >= 0.0f)
                {
                    wPos.x = 0.0f;
                    isSwitching = false;
                }
                Camera.main.transform.localPosition = wPos;
            }
            else
            {
                wPos.x -= Time.deltaTime * 4.0f;
                if (wPos.x <= -1.5f)
                {
                    wPos.x = -1.5f;
                    isSwitching = false;
                }
                Camera.main.transform.localPosition = wPos;
            }
        }       

        // Recovery pulls camera x back to 0 at the same 4 units per second, so from -1.5 it takes
        // 0.375 s.
        if (isRecovering) {
			Vector3 wPos = Camera.main.transform.localPosition;
			wPos.x += Time.deltaTime * 4.0f;
			if( wPos.x >= 0.0f ) {
				wPos.x = 0.0f;
				isRecovering = false;
			}
			Camera.main.transform.localPosition = wPos;
		}

        // aimDirty marks a blend in progress and clears when aimBlend settles at 0 or 1, so these
        // camera writes stop once aiming is settled. aimBlend moves the camera between
        // cameraLocalStart and cameraLocalEnd and the field of view between 60 and aimFov.
        if (aimDirty)
        {    // Aim In - Out, Blend
            switch (aimType)
            {
                // TOP blends at 3 per second, about 0.33 s end to end. It also cross-fades layers
                // 1 and 6 and sets animator speed to 1.0 when fully aimed and 2.0 when fully out.
                case AIMTYPE.TOP:
                    if (isAiming)
                    {
                        aimBlend += Time.deltaTime * 3.0f;
                        if (aimBlend >= 1.0f)
                        {
                            aimBlend = 1.0f;
                            aimDirty = false;
                            animator.speed = 1.0f;
                        }
                    }
                    else
                    {
                        aimBlend -= Time.deltaTime * 3.0f;
                        if (aimBlend <= 0.0f)
                        {
                            aimBlend = 0.0f;
                            aimDirty = false;
                            animator.speed = 2.0f;
                        }
                    }

                    animator.SetLayerWeight(1, aimBlend);
                    animator.SetLayerWeight(6, 1.0f - aimBlend);
                    Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, aimBlend);
                    Camera.main.fieldOfView = Mathf.Lerp(60.0f, aimFov, aimBlend);
                    break;
                case AIMTYPE.SIDE:
                    // SIDE waits for sideAimDelay to run out before it blends. After that the timer
                    // stays pinned at 0, so the blend continues every later frame.
                    sideAimDelay -= Time.deltaTime;
                    if (sideAimDelay <= 0.0f)
                    {                    
                        sideAimDelay = 0.0f;

                        if (isAiming)
                        {
                            aimBlend += Time.deltaTime * 5.0f;
                        }
                        else
                        {
                            aimBlend -= Time.deltaTime * 5.0f;
                        }
                        if (aimBlend >= 1.0f)
                        {
                            aimBlend = 1.0f;                            
                            aimDirty = false;
                        }
                        if (aimBlend <= 0.0f)
                        {
                            aimBlend = 0.0f;
                            aimDirty = false;
                        }

                        // Here the body position is blended as well, between sideAimStart and
                        // sideAimEnd, and not only the camera.
                        transform.position = Vector3.Lerp(sideAimStart, sideAimEnd, aimBlend);
                        Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, aimBlend);
                        Camera.main.fieldOfView = Mathf.Lerp(60.0f, aimFov, aimBlend);
                    }
                    break;
                // Every other aim type blends at 5 per second, 0.2 s end to end. When the blend
                // reaches 0 with sniper gear active, FSM_Camera is enabled.
                default:
                    if (isAiming)
                    {
                        aimBlend += Time.deltaTime * 5.0f;
                    }
                    else
                    {
                        aimBlend -= Time.deltaTime * 5.0f;
                    }
                    if (aimBlend >= 1.0f)
                    {
                        aimBlend = 1.0f;
                        aimDirty = false;
                    }
                    if (aimBlend <= 0.0f)
                    {
                        aimBlend = 0.0f;
                        aimDirty = false;

                        if (gearManager != null && gearManager.GetActiveGearType() == GearManager.GEARTYPE.SNIPER)
                        {
                            FSM_Camera.enabled = true;
                        }
                    }
                    Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, aimBlend);
                    Camera.main.fieldOfView = Mathf.Lerp(60.0f, aimFov, aimBlend);
                    break;
            }                     

            // Sniper Gear
            if( gearManager != null && gearManager.GetActiveGearType() == GearManager.GEARTYPE.SNIPER && uxPlayer != null ) {
                uxPlayer.SetScopeAlpha( aimBlend );
            }
        }

        // Release
        if (isReloading)
        {
            // Reloading ends after 2 s. It clears the gear manager's reloading flag and, in cover,
            // sets animator speed back to 2.0.
            reloadTimer += Time.deltaTime;
            if (reloadTimer >= 2.0f)
            {
                reloadTimer = 0.0f;
                isReloading = false;     // RESET
                if (isInCover)
                {
                    animator.speed = 2.0f;
                }
               
                if (gearManager != null)
                {
                    gearManager.SetReloading( false );
                }
            }
        }

        // Recoil lasts 0.2 s because its timer rises 5 per second. Meanwhile the look pivot's
        // local Euler angles move by recoilKick per second, with x reduced and y increased. A kick
        // x of 10 lowers x by about 2 degrees in total.
        if (isRecoiling)
        {
            recoilTimer += Time.deltaTime * 5.0f;
            Vector3 addAngle = FSM_Look.gameObject.transform.localEulerAngles;
            addAngle.x -= recoilKick.x * Time.deltaTime;
            addAngle.y += recoilKick.y * Time.deltaTime;
            FSM_Look.gameObject.transform.localEulerAngles = addAngle;

            if (recoilTimer >= 1.0f)
            {
                isRecoiling = false;
                recoilTimer = 0.0f;
            }
        }

        // The melee strike runs once, 0.3 s after activation, and the flag is cleared after
        // TryMeleeStrike returns.
        if (isMeleeActive)
        {
            meleeTimer += Time.deltaTime;
            if (meleeTimer >= 0.30f)
            {
                meleeTimer = 0.0f;
                TryMeleeStrike();
                isMeleeActive = false;
            }
        }

        // Sprint
        if (isSprinting)
        {
            // Forward move input is reapplied every frame while sprinting, overriding other input.
            SetMoveInput(new Vector2(0.0f, 1.0f), -90.0f, true);   
            // The character enters cover automatically if the cover raycast finds a surface within
            // 3 units. Setting isStoppingSprint then starts the sprint-cancel block below in the same
            // frame.
            if ( isInCover == false && lastHitDistance <= 3.0f )
            {
                SetCover(true, false);
                isStoppingSprint = true;                
            }
            // Field of view climbs 20 per second up to 80. From the reset value of 50 this takes
            // 1.5 s.
            sprintFov += Time.deltaTime * 20.0f;
            if (sprintFov >= 80.0f)
            {
                sprintFov = 80.0f;
            }
            Camera.main.fieldOfView = sprintFov;               

            // Cam Shake
            Vector3 wPos = Camera.main.transform.localPosition;
            // The camera pushes forward to z 1.6 and down to y -0.3 at 3 per second. x is replaced
            // by a sine sway of amplitude 0.08, so any x slide from the cover blocks above is
            // overwritten while sprinting.
            wPos.z += Time.deltaTime * 3.0f;
            wPos.y -= Time.deltaTime * 3.0f;
            if (wPos.z >= 1.6f)
            {
                wPos.z = 1.6f;
            }
            if (wPos.y <= -0.3f)
            {
                wPos.y = -0.3f;
            }
            wPos.x = Mathf.Sin(Time.time * 8.0f) * 0.08f;
            Camera.main.transform.localPosition = wPos;

            // The depth-of-field multiplier rises 0.2 per second to 0.7 only when DOF is enabled.
            // The cancel block lowers it toward 0.26 without checking DOFEnabled.
            FxPro fx = Camera.main.GetComponent<FxPro>();
            if (fx != null && fx.DOFEnabled)
            {
                fx.DOFParams.FocalLengthMultiplier += Time.deltaTime * 0.2f;
                if (fx.DOFParams.FocalLengthMultiplier > 0.7f)
                {
                    fx.DOFParams.FocalLengthMultiplier = 0.7f;
                }
            }

            sprintBlend += Time.deltaTime;
            if (sprintBlend >= 1.0f)
            {
                sprintBlend = 1.0f;
            }
        }

        // Cancel Sprint
        if (isStoppingSprint)
        {
            // The cancel block runs after the sprint block in the same frame, so while both flags
            // are set its zero input, field of view and camera writes win. Everything resets after
            // 0.4 s.
            SetMoveInput(Vector2.zero, 0.0f, true);            
            sprintBlend -= Time.deltaTime * 3.0f;
            if (sprintBlend <= 0.0f)
            {
                sprintBlend = 0.0f;
            }

            sprintStopTimer += Time.deltaTime;
            if (sprintStopTimer >= 0.4f)
            {
                animator.SetBool("IsSprint", false);
                sprintStopTimer = 0.0f;   
                isSprinting = false;
                isStoppingSprint = false;
                // sprintFov is reset to 50 here, but the lines below still run this frame and
                // clamp it to 50 again.
                sprintFov = 50.0f;                
                FSM_Move.FsmVariables.GetFsmBool("SprintIsPressed").Value = false;
                sprintBlend = 0.0f;
            }

            // Field of view drops 100 per second, so going from 80 to 50 takes 0.3 s, before the
            // 0.4 s end.
            sprintFov -= Time.deltaTime * 100.0f;
            if (sprintFov <= 50.0f)
            {
                sprintFov = 50.0f;
            }
            Camera.main.fieldOfView = sprintFov;
         

            // The camera returns z to 0.2 at 6 per second, y to 0 at 10 per second, and x toward 0
            // from either side at 6 per second, clamped so it never overshoots. Going from z 1.6
            // to 0.2 takes about 0.23 s.
            Vector3 wPos = Camera.main.transform.localPosition;
            wPos.z -= Time.deltaTime * 6.0f;
            wPos.y += Time.deltaTime * 10.0f;
            if (wPos.z <= 0.2f)
            {
                wPos.z = 0.2f;
            }
            if (wPos.y >= 0.0f)
            {
                wPos.y = 0.0f;
            }
            if (wPos.x > 0.0f)
            {
                wPos.x -= Time.deltaTime * 6.0f;
                if (wPos.x < 0.0f)
                {
                    wPos.x = 0.0f;
                }
            }
            if (wPos.x < 0.0f)
            {
                wPos.x += Time.deltaTime * 6.0f;
                if (wPos.x > 0.0f)
                {
                    wPos.x = 0.0f;
                }
            }
            Camera.main.transform.localPosition = wPos;
            FxPro fx = Camera.main.GetComponent<FxPro>();
            if (fx != null)
            {
                fx.DOFParams.FocalLengthMultiplier -= Time.deltaTime * 10.0f;
                if (fx.DOFParams.FocalLengthMultiplier < 0.26f)
                {
                    fx.DOFParams.FocalLengthMultiplier = 0.26f;
                }
            }           
        }

        if (isCrouchBlending)
        {
            if (isCrouched)
            {
                // The crouch blend moves at 1.5 per second, about 0.67 s end to end, lowering the
                // aim point by 0.6. isCrouchBlending clears itself when the blend reaches either end.
                crouchBlend += Time.deltaTime * 1.5f;
                if (crouchBlend >= 1.0f)
                {
                    crouchBlend = 1.0f;
                    isCrouchBlending = false;
                }
            }
            else
            {
                crouchBlend -= Time.deltaTime * 1.5f;
                if (crouchBlend <= 0.0f)
                {
                    crouchBlend = 0.0f;
                    isCrouchBlending = false;
                }
            }
            // The aim point is written only while blending, so once the blend settles it keeps its
            // last value.
            FSM_Aim.transform.localPosition = Vector3.Lerp(new Vector3(0.0f, 0.0f, 0.2f), new Vector3(0.0f, -0.6f, 0.2f), crouchBlend);
        }

        // SetSprint(true) is called 0.4 s after the pending flag is set.
        if (isSprintPending)
        {
            sprintPendingTimer += Time.deltaTime;
            if( sprintPendingTimer >= 0.4f ) {
                isSprintPending = false;
                sprintPendingTimer = 0.0f;
                SetSprint( true );
            }
        }

        // A roll ends after 0.4 s. It clears IsRoll and sets animator speed back to 1.0.
        if (isRolling)
        {
            rollTimer += Time.deltaTime;
            if (rollTimer >= 0.4f)
            {
                isRolling = false;
                rollTimer = 0.0f;
                animator.SetBool("IsRoll", false);
                animator.speed = 1.0f;
            }      
        }

        // While isStayingDown is set, downBlend rises to 1 over 1 s. Once it is cleared, downBlend
        // falls at 0.5 per second, 2 s from full. At 0 it ends the down state, sets FINISH so the
        // FINISH block takes over next frame, and sends toWalk to FSM_Move.
        if (isDown)
        {
            if (isStayingDown)
            {
                downBlend += Time.deltaTime * 1.0f;
                if (downBlend >= 1.0f)
                {
                    downBlend = 1.0f;                    
                }
            }
            else
            {
                downBlend -= Time.deltaTime * 0.5f;
                if (downBlend <= 0.0f)
                {
                    isDown = false;
                    isStayingDown = true;
                    downBlend = 0.0f;
                    animator.speed = 1.0f;
                    animState = ANISTATE.FINISH;
                    FSM_Move.SendEvent("toWalk");
                }
            }
            // Only layer 1 follows downBlend here, and the camera lerps with it. Layer 6 is left
            // unchanged.
            animator.SetLayerWeight(1, 1.0f - downBlend);

            Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, downBlend);


            // The block applies only when m_idxMotion matches this exact value. m_fHP rises 4 per
            // second and is capped at 30, so from 0 it takes 7.5 seconds. SetDown is reached only
            // while the player is still staying down.
            if (m_idxMotion == (int)MOTION.Monster_Down_Idle)
            {
                m_fHP += Time.deltaTime * 4.0f;
                if (m_fHP >= 30.0f)
                    m_fHP = 30.0f;
                if (m_fHP >= 30.0f && isDown && isStayingDown)
                {
                    SetDown(false, false);
                    LogHealth();
                }
            }
        }

        // recoilRecovery climbs 1 per second and is capped at 1 while movement is locked. It is
        // not reset anywhere in this file.
        if (isMovementLocked)
        {
            recoilRecovery += Time.deltaTime * 1.0f;
            if (recoilRecovery >= 1.0f)
            {
                recoilRecovery = 1.0f;                
            }
        }      

        // A climb ends after 2 s and sets animator speed back to 1.0.
        if (isClimbing)
        {
            climbTimer += Time.deltaTime;
            if (climbTimer >= 2.0f)
            {
                climbTimer = 0.0f;
                isClimbing = false;
                animator.speed = 1.0f;
            }
        }

        // The slide camera blend follows slideTimer up to 0.5 and then falls. At 0.75 s fBlend is
        // 0.25. When the slide ends, it calls SetCover(true, false).
        if (isSliding)
        {
            slideTimer += Time.deltaTime * 1.0f;
            float fBlend = slideTimer;
            if (slideTimer > 0.5f)
            {
                // Past 0.5 the blend falls toward 0 and reaches it when slideTimer hits 1.0, the
                // same moment this state ends.
                fBlend = 1.0f - slideTimer;
            }
            if (m_bUser)
            {
                Camera.main.transform.localPosition = Vector3.Lerp(cameraLocalStart, cameraLocalEnd, fBlend);
            }

            if (slideTimer >= 1.0f)
            {
                isSliding = false;
                slideTimer = 0.0f;
                animator.speed = 1.0f;
                SetCover(true, false);
            }
        }

        // A vault ends after 2 s. It clears IsVault and calls SetGravity(true).
        if (isVaulting)
        {
            vaultTimer += Time.deltaTime;

            if (vaultTimer >= 2.0f)
            {
                vaultTimer = 0.0f;
                isVaulting = false;
                animator.SetBool("IsVault", false);
                SetGravity(true);
            }
        }
    }

    /// <summary>
    /// Writes the transform directly, with no interpolation and nothing sent over the network here.
    /// </summary>
    public void SetPosition(Vector3 vPos)
    {
        transform.position = vPos;
    }

    /// <summary>
    /// GetSavedPosition returns the argument stored here.
    /// </summary>
    public void StoreStartPosition(Vector3 vPosition)
    {
        savedPosition = vPosition;
        // positionAtSave stores the position at the time of the call, while savedPosition stores
        // the argument.
        positionAtSave = transform.position;
    }

    public float GetFacingAngle()
    {
        return facingAngle;
    }

    public float GetTurretAngle()
    {
        return m_fTurretAngle;
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public Vector3 GetSavedPosition()
    {
        return savedPosition;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Returns the look pivot's local angles, which the recoil block in Update changes every frame
    /// while recoiling.
    /// </summary>
    public Vector3 GetLookEulerAngles()
    {
        return FSM_Look.gameObject.transform.localEulerAngles;
    }

    /// <summary>
    /// The int cast truncates the animator float toward zero, so a value of 1.9 gives 1.
    /// </summary>
    public int GetGrenadeType()
    {
        return (int)animator.GetFloat("GrenadeType");
    }

    /// <summary>
    /// Sets m_bUser so Update runs the local-only blocks, then attaches the local components.
    /// AddComponent adds a new component on every call, so calling this twice would duplicate them.
    /// </summary>
    public void SetAsLocalUser()
    {        
        m_bUser = true;

        gameObject.AddComponent<GameStick>();
        uxPlayer = gameObject.AddComponent(typeof(UX_Player)) as UX_Player;
        cameraManager = m_VRCamera.gameObject.AddComponent<CameraManager>();
        bodyCollider = gameObject.GetComponent<CapsuleCollider>();
        soundNode = gameObject.AddComponent(typeof(SoundNode)) as SoundNode;
        if (soundNode != null)
        {
            soundNode.SetAudible(true);
        }
        coverEffects = gameObject.AddComponent(typeof(CoverFX)) as CoverFX;
        // On iPhone the sensitivity starts at screen width / 2000, so a width of 1000 px gives
        // 0.5. With invertLook on iPhone or Android it is replaced by 3.5. The settings value then
        // scales it as a percentage, so a setting of 50 halves it.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            aimSensitivity = Screen.width / 2000.0f;
        }

        if (invertLook)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                aimSensitivity = 3.5f;
            }
        }

        aimSensitivity *= GameSettings.Instance.GetSensitivity() * 0.01f;

        shaderManager = gameObject.AddComponent(typeof(ShaderManager)) as ShaderManager;

        statsByName.Clear();
        GameState.Instance.SetLocalPlayer( this );
        // The network player is found by the photon view's owner id. If none is found, actorID,
        // the nickname and manager registration are skipped, but the rest of the setup still runs.
        PhotonPlayer pPlayer = PlayerManager.inst.FindNetworkPlayer( photonView.ownerId );
        Debug.Log( "SetUser = " + pPlayer );
        if (pPlayer != null)
        {
            int id = pPlayer.ID;
            actorID = id;

            SetNickName( pPlayer.NickName );
            PlayerManager.inst.SetLocalPlayer( this, pPlayer );
            PlayerManager.inst.RegisterPlayer( id, this );

            Debug.Log( "PhotonPlayer.ID = " + id );
        }

        // The attack variant count is looked up by the class index cast to int.
        attackVariantCount = UserData.Instance.GetAttackVariantCount( ( int )m_idxClass );

        videoNode = gameObject.AddComponent(typeof(VideoNode)) as VideoNode;
        if (videoNode != null)
        {
            videoNode.Attach(new Vector3(0.0f, 0.1f, 0.4f), new Vector3(0.37f, 0.1f, 1.0f), m_VRCamera);
        }

        isAutoShoot = GameSettings.Instance.IsPlaySettingEnabled(GameSettings.PLAYSETTYPE.AUTOSHOOT);
    }

    /// <summary>
    /// Finds VideoNode with GetComponent instead of using the cached videoNode field, and does
    /// nothing if the component is absent.
    /// </summary>
    public void StartVideo()
    {
        VideoNode video = gameObject.GetComponent<VideoNode>();
        if (video != null)
        {
            video.StartFlash(5.0f);
        }
    }

    public void SetVideoTarget(Vector3 vTarget)
    {
        if (videoNode != null)
        {
            videoNode.MoveVideo(vTarget);
        }
    }

    /// <summary>
    /// Acts only through a SwitchEquipment component on this object. It does not call gearManager.
    /// </summary>
    public void SwitchGear()
    {
        SwitchEquipment equipment = gameObject.GetComponent<SwitchEquipment>();
        if (equipment != null)
        {
            equipment.ApplyEquipment();
        }
    }

    public void AddMinimap()
    {
        minimap = gameObject.AddComponent(typeof(UX_Minimap)) as UX_Minimap;
    }

    public UX_Minimap GetMinimap()
    {
        return minimap;
    }

    /// <summary>
    /// Toggles only the Camera component on the VR camera object. m_VRCamera itself must be set, or
    /// reading its gameObject throws.
    /// </summary>
    public void SetVrCameraEnabled(bool bShow)
    {
        Camera cam = m_VRCamera.gameObject.GetComponent<Camera>();
        if (cam != null)
        {
            cam.enabled = bShow;
        }
    }
}
