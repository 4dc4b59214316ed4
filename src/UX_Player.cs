/*
 * Builds and runs the in-match touch and keyboard HUD for the player object: on-screen buttons,
 * crosshair, weapon and health panel, scope, hit and low-health overlays, and a leave-game popup.
 * Start loads every texture into m_imgList by fixed index and lays out one rectangle per
 * GAMEBUTTON, so the button enum value doubles as a list index everywhere. Touch events
 * (HandleTouchDown, HandleTouchUp, HandleDrag) and keyboard bindings (PollInput into
 * HandleButtonInput) both turn presses into calls on the sibling PlayerNode component and record
 * the pressed button in m_activeButton. Update keeps firing while FIRE is held and advances the
 * crosshair charge animation. OnGUI draws the layers in a fixed order, with the popup last so it
 * sits on top, and the popup blocks new touch presses until it closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UX_Player : Photon.MonoBehaviour
{
	
	/// <summary>
	/// Values FIRE through PAUSE index m_buttonRects in this order; MAX is the count and also
	/// stands for no active button.
	/// </summary>
	public enum GAMEBUTTON
	{
		FIRE = 0,
		MELEE,
		SCOPE,
		GRENADE,
		RANK,
		COVER,
		CROUCH,
		SPRINT,
		GEAR,
		RELOAD,
		PAUSE,
		MAX
	}
	
	public enum POPUPTYPE
	{
		NONE = 0,
		YESNO,
		OK
	}
	
	public enum POPUPSTATE
	{
		NONE = 0,
		LEAVE
	}

	public Texture2D[] m_imgList;

	/// <summary>
	/// Ties one GAMEBUTTON to a Unity Input button name; IsPressed holds the last state seen so
	/// repeated down or up events for the same binding are ignored.
	/// </summary>
	public class ButtonBinding
	{
		public GAMEBUTTON Button;

		public string InputName;

		public bool IsPressed;
	}

	/// <summary>
	/// Set on any accepted touch down, even one that misses every button, and cleared on touch up;
	/// while set, further touch downs are ignored.
	/// </summary>
	private bool m_isPressing = false;

	private float m_pressTime = 0f;

	private bool m_holdFlag = false;

	private float m_hitAlpha = 0f;

	private float m_hitAngle = 0f;

	private bool m_showScope = false;

	private float m_scopeAlpha = 0f;

	private bool m_isCrouching = false;

	private float m_dangerAlpha = 0f;

	private bool m_isCharging = false;

	private int m_chargeStep = 0;

	private float m_chargeValue = 0f;

	/// <summary>
	/// MAX means no button is held; Update shoots every frame while this is FIRE.
	/// </summary>
	private GAMEBUTTON m_activeButton = GAMEBUTTON.MAX;

	private float m_fireTime = 0f;

	private bool m_hideButtons = false;

	/// <summary>
	/// Filled in Start in enum order, one rectangle per button, so index (int)button gives that
	/// button's area.
	/// </summary>
	private List<Rect> m_buttonRects = new List<Rect>();

	/// <summary>
	/// Direction of the low-health pulse: true while the alpha rises towards 1, false while it
	/// falls towards 0.
	/// </summary>
	private bool m_dangerFadeIn = true;

	/// <summary>
	/// Indexed by order of AddBinding calls, not by GAMEBUTTON value.
	/// </summary>
	private List<ButtonBinding> m_buttonBindings = new List<ButtonBinding>();

	/// <summary>
	/// -1 means the held button was pressed without a touch id, which lets any touch up release it.
	/// </summary>
	private int m_activeTouchId = -1;

	private Rect m_popupRect;

	private POPUPSTATE m_popupState;

	private POPUPTYPE m_popupType = POPUPTYPE.NONE;

	private Texture2D m_popupIcon;

	private string m_popupTitle = "Text\n";

	private string m_popupMessage = "Text\n";

	private Rect m_crosshairRect = new Rect(0f, 0f, 0f, 0f);

	public UX_Player()
	{
	}

	/// <summary>
	/// Textures must be loaded before any OnGUI draw, and the draw methods fetch them by these
	/// fixed indices, so changing an index here means changing every use.
	/// </summary>
	private void Start()
	{
		this.m_imgList = new Texture2D[29];
		this.m_imgList[0] = (Resources.Load("UI/Play/ui_crosshair") as Texture2D);
		this.m_imgList[1] = (Resources.Load("UI/Play/ui_button_fire") as Texture2D);
		this.m_imgList[2] = (Resources.Load("UI/Play/ui_button_scope") as Texture2D);
		this.m_imgList[3] = (Resources.Load("UI/Play/ui_button_fist") as Texture2D);
		this.m_imgList[4] = (Resources.Load("UI/Play/ui_button_grenade") as Texture2D);
		this.m_imgList[5] = (Resources.Load("UI/Play/ui_button_hide") as Texture2D);
		this.m_imgList[6] = (Resources.Load("UI/Play/ui_play_exit") as Texture2D);
		this.m_imgList[7] = (Resources.Load("UI/Play/ui_play_playerinfo") as Texture2D);
		this.m_imgList[8] = (Resources.Load("UI/Play/ui_play_hp") as Texture2D);
		this.m_imgList[9] = (Resources.Load("UI/Play/ui_play_stamina") as Texture2D);
		this.m_imgList[10] = (Resources.Load("UI/Play/ui_crosshair_red") as Texture2D);
		this.m_imgList[11] = (Resources.Load("UI/Play/ui_play_hit_normal") as Texture2D);
		this.m_imgList[12] = (Resources.Load("UI/Play/ui_button_sprint") as Texture2D);
		this.m_imgList[13] = (Resources.Load("UI/Play/ui_button_gear") as Texture2D);
		this.m_imgList[14] = (Resources.Load("UI/Play/ui_sniper_hud") as Texture2D);
		this.m_imgList[15] = (Resources.Load("UI/Play/ui_play_hp_low_danger") as Texture2D);
		this.m_imgList[16] = (Resources.Load("UI/Play/ui_play_rank") as Texture2D);
		this.m_imgList[17] = (Resources.Load("UI/Control/ui_dot_white") as Texture2D);
		this.m_imgList[18] = (Resources.Load("UI/Play/ui_crosshair_hor") as Texture2D);
		this.m_imgList[19] = (Resources.Load("UI/Play/ui_crosshair_vert") as Texture2D);
		this.m_imgList[20] = (Resources.Load("UI/Play/ui_play_reload") as Texture2D);
		this.m_imgList[21] = (Resources.Load("UI/Play/ui_play_exchange") as Texture2D);
		this.m_imgList[22] = (Resources.Load("UI/Play/ui_button_circle") as Texture2D);
		this.m_imgList[23] = (Resources.Load("UI/Play/ui_crosshair_hor_red") as Texture2D);
		this.m_imgList[24] = (Resources.Load("UI/Play/ui_crosshair_vert_red") as Texture2D);
		this.m_imgList[25] = (Resources.Load("UI/Play/ui_play_playerinfo_02") as Texture2D);
		this.m_imgList[26] = (Resources.Load("UI/Play/ui_play_weaponinfo") as Texture2D);
		this.m_imgList[27] = (Resources.Load("UI/Common/ui_common_sign") as Texture2D);
		this.m_imgList[28] = (Resources.Load("UI/Play/ui_button_fire_auto") as Texture2D);
		base.gameObject.AddComponent(typeof(GameButton));
		// Crosshair box is 10% of the screen height, centred; on 1920x1080 that is 108 px square
		// at (906, 486). Many button sizes below scale from it.
		float num = Screen.height * 0.1f;
		this.m_crosshairRect = new Rect(Screen.width / 2 - num / 2f, Screen.height / 2 - num / 2f, num, num);
		num = Screen.width * 0.45f;
		// Popup is 45% of the width and half the height, centred; on 1920x1080 it is 864x540 at
		// (528, 270).
		this.m_popupRect = new Rect(Screen.width / 2 - num * 0.5f, Screen.height / 2 - Screen.height * 0.25f, num * 1f, Screen.height * 0.5f);
		num = Screen.height * 0.2f;
		// With a right-hand banner every button moves left by 1.9 crosshair widths, for example
		// 205.2 px at 1080 height.
		float bannerShift = 0f;
		if (GameHolder.inst.HasRightBanner())
		{
			bannerShift = -this.m_crosshairRect.width * 1.9f;
		}
		// Adds exactly one rectangle per enum value in order, which keeps the index-by-enum rule.
		// Here num is 20% of screen height; on 1920x1080 FIRE becomes a 216 px square at (1488,
		// 691.2).
		for (GAMEBUTTON gamebutton = GAMEBUTTON.FIRE; gamebutton < GAMEBUTTON.MAX; gamebutton++)
		{
			if (gamebutton != GAMEBUTTON.FIRE)
			{
				if (gamebutton != GAMEBUTTON.MELEE)
				{
					if (gamebutton != GAMEBUTTON.SCOPE)
					{
						if (gamebutton != GAMEBUTTON.GRENADE)
						{
							if (gamebutton != GAMEBUTTON.RANK)
							{
								if (gamebutton != GAMEBUTTON.COVER)
								{
									if (gamebutton != GAMEBUTTON.CROUCH)
									{
										if (gamebutton != GAMEBUTTON.SPRINT)
										{
											if (gamebutton != GAMEBUTTON.GEAR)
											{
												if (gamebutton != GAMEBUTTON.RELOAD)
												{
													if (gamebutton == GAMEBUTTON.PAUSE)
													{
														this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.height * 1.2f + bannerShift, this.m_crosshairRect.height * 0.2f, this.m_crosshairRect.height, this.m_crosshairRect.height));
													}
												}
												else
												{
													this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 4.8f + bannerShift, Screen.height - num * 0.73f, num * 0.6f, num * 0.6f));
												}
											}
											else
											{
												this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 6.5f + bannerShift, Screen.height - num * 0.73f, num * 0.6f, num * 0.6f));
											}
										}
										else
										{
											this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 5.3f + bannerShift, Screen.height - num * 1.1f, num * 0.6f, num * 0.6f));
										}
									}
									else
									{
										this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 4.8f + bannerShift, Screen.height - num * 0.8f, num * 0.6f, num * 0.6f));
									}
								}
								else
								{
									this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 2.8f + bannerShift, Screen.height - num * 0.73f, num * 0.6f, num * 0.6f));
								}
							}
							else
							{
								this.m_buttonRects.Add(new Rect(Screen.width / 2 - num * 2f + bannerShift, 0f, num * 4f, num * 0.5f));
							}
						}
						else
						{
							this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 2.8f + bannerShift, Screen.height * 0.5f, num * 0.6f, num * 0.6f));
						}
					}
					else
					{
						this.m_buttonRects.Add(new Rect(Screen.width - num * 0.8f + bannerShift, Screen.height - num * 1.6f, num * 0.6f, num * 0.6f));
					}
				}
				else
				{
					this.m_buttonRects.Add(new Rect(Screen.width - this.m_crosshairRect.width * 4.5f + bannerShift, Screen.height * 0.5f, num * 0.6f, num * 0.6f));
				}
			}
			else
			{
				this.m_buttonRects.Add(new Rect(Screen.width - num * 2f + bannerShift, Screen.height - num * 1.8f, num, num));
			}
		}
		// GEAR and RELOAD share the "Weapon" input, so one press of it reaches both bindings, GEAR
		// first.
		this.AddBinding(GAMEBUTTON.FIRE, "Fire1");
		this.AddBinding(GAMEBUTTON.COVER, "Run");
		this.AddBinding(GAMEBUTTON.SCOPE, "Aim");
		this.AddBinding(GAMEBUTTON.GEAR, "Weapon");
		this.AddBinding(GAMEBUTTON.RELOAD, "Weapon");
		this.AddBinding(GAMEBUTTON.GRENADE, "Fire2");
		this.AddBinding(GAMEBUTTON.MELEE, "Fire3");
		this.AddBinding(GAMEBUTTON.RANK, "Pause");
	}

	/// <summary>
	/// Clears HUD animation and press state, but leaves m_activeTouchId, the popup and binding
	/// IsPressed flags as they are.
	/// </summary>
	public void ResetState()
	{
		this.m_activeButton = GAMEBUTTON.MAX;
		this.m_isPressing = false;
		this.m_pressTime = 0f;
		this.m_holdFlag = false;
		this.m_hitAlpha = 0f;
		this.m_hitAngle = 0f;
		this.m_showScope = false;
		this.m_scopeAlpha = 0f;
		this.m_isCrouching = false;
		this.m_dangerFadeIn = true;
		this.m_dangerAlpha = 0f;
		this.m_isCharging = false;
		this.m_chargeStep = 0;
		this.m_chargeValue = 0f;
	}

	public int GetActiveTouchId()
	{
		return this.m_activeTouchId;
	}

	private void AddBinding(GAMEBUTTON button, string inputName)
	{
		this.m_buttonBindings.Add(new ButtonBinding
		{
			Button = button,
			InputName = inputName,
			IsPressed = false
		});
	}

	/// <summary>
	/// Starts the hit overlay at full opacity; DrawHitIndicator fades it from there.
	/// </summary>
	public void ShowHitIndicator(float angle = 0f)
	{
		this.m_hitAlpha = 1f;
		this.m_hitAngle = angle;
	}

	/// <summary>
	/// Returns an empty rectangle for indices beyond the list, so drawing before Start has filled
	/// it shows nothing instead of throwing.
	/// </summary>
	private Rect GetButtonRect(GAMEBUTTON button)
	{
		int num = (int)button;
		if (num >= this.m_buttonRects.Count)
		{
			return new Rect(0f, 0f, 0f, 0f);
		}
		return this.m_buttonRects[num];
	}

	public void SetActiveButton(GAMEBUTTON button)
	{
		this.m_activeButton = button;
	}

	public GAMEBUTTON GetActiveButton()
	{
		return this.m_activeButton;
	}

	/// <summary>
	/// Ignored while a press is held, a popup is open, the PlayerNode is missing or the player is
	/// dead. The list is indexed directly here, so Start must have filled m_buttonRects first.
	/// </summary>
	public void HandleTouchDown(Vector2 position, int touchId = -1)
	{
		if (this.m_isPressing)
		{
			return;
		}
		if (this.m_popupType != POPUPTYPE.NONE)
		{
			return;
		}
		PlayerNode component = base.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		if (component.IsDead())
		{
			return;
		}
		// Every button containing the point is handled, so with overlapping rectangles each one
		// acts and the last in enum order ends up as m_activeButton.
		for (GAMEBUTTON gamebutton = GAMEBUTTON.FIRE; gamebutton < GAMEBUTTON.MAX; gamebutton++)
		{
			if (this.m_buttonRects[(int)gamebutton].Contains(position))
			{
				// Outside play only PAUSE responds; the early return also skips setting
				// m_isPressing.
				if (gamebutton != GAMEBUTTON.PAUSE)
				{
					switch (GameState.Instance.GetState())
					{
						case GameState.GAMESTATE.ROOM:
						case GameState.GAMESTATE.LOADLEVEL:
						case GameState.GAMESTATE.RESULT:
							return;
					}
				}
				// A negative id keeps the previous value, so only real touches claim the press for
				// a later matching HandleTouchUp.
				if (touchId >= 0)
				{
					this.m_activeTouchId = touchId;
				}
				switch (gamebutton)
				{
					case GAMEBUTTON.FIRE:
						// In auto-shoot mode the tap itself does not shoot.
						if (!component.IsAutoShoot() && component.IsGearReady())
						{
							component.Shoot(true, false);
						}
						break;
					case GAMEBUTTON.MELEE:
						component.BeginMelee();
						break;
					case GAMEBUTTON.GRENADE:
						if (!component.IsThrowingGrenade())
						{
							component.Shoot(true, true);
						}
						break;
					case GAMEBUTTON.RANK:
						PlayerManager.inst.ToggleShowTeams();
						break;
					case GAMEBUTTON.COVER:
						component.HandleCoverButton(true);
						component.SetUnderwater(true);
						break;
					case GAMEBUTTON.SCOPE:
						component.ToggleAim();
						break;
					case GAMEBUTTON.GEAR:
						component.ChangeGear(0, false);
						break;
					case GAMEBUTTON.RELOAD:
						component.TriggerGearAction();
						break;
					case GAMEBUTTON.PAUSE:
						// While playing, PAUSE asks for confirmation first; in other states it
						// leaves straight away, except during level loading where it does nothing.
						switch (GameState.Instance.GetState())
						{
							case GameState.GAMESTATE.PLAYING:
								this.OpenPopup(POPUPTYPE.YESNO, "Do you want to leave the game?");
								this.m_popupState = POPUPSTATE.LEAVE;
								this.m_popupMessage = "You can get a penalty if you leave the game!";
								break;
							case GameState.GAMESTATE.LOADLEVEL:
								break;
							default:
								this.LeaveGame();
								break;
						}
						break;
				}
				this.m_activeButton = gamebutton;
				this.m_pressTime = 0f;
			}
		}
		this.m_isPressing = true;
	}

	/// <summary>
	/// With no recorded touch id any release clears the press; otherwise only the touch that
	/// pressed does, and releases from other fingers are ignored.
	/// </summary>
	public void HandleTouchUp(Vector2 position, int touchId = -1)
	{
		PlayerNode component = base.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		if (this.m_activeTouchId == -1)
		{
			this.m_isPressing = false;
			this.m_activeButton = GAMEBUTTON.MAX;
			this.m_pressTime = 0f;
			component.SetSprint(false);
			component.HandleCoverButton(false);
			component.SetUnderwater(false);
		}
		else if (this.m_activeTouchId == touchId)
		{
			// Only a FIRE press started by a tracked touch ends the shooting animation on release.
			if (this.m_activeButton == GAMEBUTTON.FIRE)
			{
				component.EndShootAnimation();
			}
			this.m_isPressing = false;
			this.m_activeButton = GAMEBUTTON.MAX;
			this.m_pressTime = 0f;
			component.SetSprint(false);
			component.HandleCoverButton(false);
			component.SetUnderwater(false);
			this.m_activeTouchId = -1;
		}
	}

	/// <summary>
	/// Forwards the drag delta unchanged to PlayerNode as look input.
	/// </summary>
	public void HandleDrag(Vector2 delta)
	{
		PlayerNode component = base.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		component.ApplyLookInput(delta);
	}

	/// <summary>
	/// Resets the match phase, returns to the lobby and leaves the Photon room. The leave counter
	/// counts up and shows a rewarded ad on every second leave, then restarts from 0.
	/// </summary>
	private void LeaveGame()
	{
		MatchSession.inst.SetPhase(1);
		GameState.Instance.SetState(GameState.GAMESTATE.LOBBY);
		PlayerManager.inst.ClearRoomState();
		PhotonNetwork.LeaveRoom();
		MatchSession.inst.SetLeaveCount(MatchSession.inst.GetLeaveCount() + 1);
		if (MatchSession.inst.GetLeaveCount() >= 2)
		{
			MatchSession.inst.SetLeaveCount(0);
			AdsManager.Instance.ShowRewardedAd(false);
		}
	}

	/// <summary>
	/// Restarts the scope fade from fully transparent; SetScopeAlpha is what raises it.
	/// </summary>
	public void SetScopeOverlay(bool show)
	{
		this.m_showScope = show;
		this.m_scopeAlpha = 0f;
	}

	/// <summary>
	/// Restarts the low-health pulse from 0, and when crouching also sets it to fade in.
	/// </summary>
	public void SetCrouch(bool crouch)
	{
		this.m_isCrouching = crouch;
		this.m_dangerAlpha = 0f;
		if (crouch)
		{
			this.m_dangerFadeIn = true;
		}
	}

	public void SetScopeAlpha(float alpha)
	{
		this.m_scopeAlpha = alpha;
	}

	/// <summary>
	/// Starts the charge animation in Update from the current step; in step 1 the value goes back
	/// to 1, which restarts that step's rise.
	/// </summary>
	public void StartCharge()
	{
		this.m_isCharging = true;
		switch (this.m_chargeStep)
		{
			case 0:
				break;
			case 1:
				this.m_chargeValue = 1f;
				break;
			case 2:
				break;
		}
	}

	public void ApplyScopeSway(Vector2 sway, float amount)
	{
	}

	/// <summary>
	/// Applies one binding's down or up event. Only a change in IsPressed acts, so a repeated event
	/// for the same state does nothing. Presses are blocked outside play except for PAUSE, and
	/// releases always go through so held states can clear.
	/// </summary>
	private void HandleButtonInput(int index, bool pressed)
	{
		PlayerNode component = base.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		if (component.IsDead())
		{
			return;
		}
		if (index >= this.m_buttonBindings.Count)
		{
			return;
		}
		if (pressed && this.m_buttonBindings[index].Button != GAMEBUTTON.PAUSE)
		{
			switch (GameState.Instance.GetState())
			{
				case GameState.GAMESTATE.ROOM:
				case GameState.GAMESTATE.LOADLEVEL:
				case GameState.GAMESTATE.RESULT:
					return;
			}
		}
		if (this.m_buttonBindings[index].IsPressed != pressed)
		{
			if (pressed)
			{
				// Unlike touch input, FIRE shoots here even in auto-shoot mode, and SCOPE holds
				// aim instead of toggling it.
				switch (this.m_buttonBindings[index].Button)
				{
					case GAMEBUTTON.FIRE:
						if (component.IsGearReady())
						{
							component.Shoot(true, false);
						}
						break;
					case GAMEBUTTON.MELEE:
						component.BeginMelee();
						break;
					case GAMEBUTTON.GRENADE:
						if (!component.IsThrowingGrenade())
						{
							component.Shoot(true, true);
						}
						break;
					case GAMEBUTTON.RANK:
						PlayerManager.inst.SetShowTeams(true);
						break;
					case GAMEBUTTON.COVER:
						component.HandleCoverButton(true);
						component.SetUnderwater(true);
						break;
					case GAMEBUTTON.SCOPE:
						component.SetAim(true, false);
						break;
					case GAMEBUTTON.GEAR:
						component.ChangeGear(0, false);
						break;
				}
				this.m_activeButton = this.m_buttonBindings[index].Button;
				this.m_pressTime = 0f;
				this.m_isPressing = true;
			}
			else
			{
				// Any release stops shooting and sprinting and leaves cover, whatever the binding,
				// and clears the active button even if another binding is still held.
				switch (this.m_buttonBindings[index].Button)
				{
					case GAMEBUTTON.SCOPE:
						component.SetAim(false, false);
						break;
					case GAMEBUTTON.COVER:
						component.SetUnderwater(false);
						break;
					case GAMEBUTTON.RANK:
						PlayerManager.inst.SetShowTeams(false);
						break;
				}
				this.m_isPressing = false;
				this.m_activeButton = GAMEBUTTON.MAX;
				this.m_pressTime = 0f;
				component.StopShooting();
				component.SetSprint(false);
				component.HandleCoverButton(false);
			}
			this.m_buttonBindings[index].IsPressed = pressed;
		}
	}

	/// <summary>
	/// Checks down before up for each binding, so a press and release in the same frame end in the
	/// released state.
	/// </summary>
	private void PollInput()
	{
		for (int i = 0; i < this.m_buttonBindings.Count; i++)
		{
			if (Input.GetButtonDown(this.m_buttonBindings[i].InputName))
			{
				this.HandleButtonInput(i, true);
			}
			if (Input.GetButtonUp(this.m_buttonBindings[i].InputName))
			{
				this.HandleButtonInput(i, false);
			}
		}
	}

	/// <summary>
	/// Holding FIRE shoots every frame the gear is ready; PlayerNode decides the actual fire rate.
	/// </summary>
	private void Update()
	{
		if (this.m_activeButton == GAMEBUTTON.FIRE)
		{
			PlayerNode component = base.GetComponent<PlayerNode>();
			if (component == null)
			{
				return;
			}
			if (component.IsGearReady())
			{
				component.Shoot(true, false);
				this.m_fireTime += Time.deltaTime * 2000f;
			}
		}
		// Charge runs in three steps. Step 0 rises at 5 per second from 0 to 1 (0.2 s). Step 1
		// rises at 2 per second from 1 to 2 (0.5 s), then drops to 1. Step 2 falls at 5 per second
		// to 0 (0.2 s) and ends charging.
		if (this.m_isCharging)
		{
			int num = this.m_chargeStep;
			if (num != 0)
			{
				if (num != 1)
				{
					if (num == 2)
					{
						this.m_chargeValue -= Time.deltaTime * 5f;
						if (this.m_chargeValue <= 0f)
						{
							this.m_chargeValue = 0f;
							this.m_chargeStep = 0;
							this.m_isCharging = false;
						}
					}
				}
				else
				{
					this.m_chargeValue += Time.deltaTime * 2f;
					if (this.m_chargeValue >= 2f)
					{
						this.m_chargeValue = 1f;
						this.m_chargeStep = 2;
					}
				}
			}
			else
			{
				this.m_chargeValue += Time.deltaTime * 5f;
				if (this.m_chargeValue >= 1f)
				{
					this.m_chargeValue = 1f;
					this.m_chargeStep = 1;
				}
			}
		}
	}

	/// <summary>
	/// Rotates around the screen centre, not the rect's own centre, then restores GUI.matrix so
	/// later draws are not rotated.
	/// </summary>
	private void DrawRotated(Rect rect, float angle, Texture2D texture)
	{
		Vector2 pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
		Matrix4x4 matrix = GUI.matrix;
		GUIUtility.RotateAroundPivot(angle, pivotPoint);
		GUI.DrawTexture(rect, texture);
		GUI.matrix = matrix;
	}

	/// <summary>
	/// The pause button is drawn in every state; everything else only during play for a living
	/// player.
	/// </summary>
	private void DrawButtons()
	{
		Rect position = this.GetButtonRect(GAMEBUTTON.PAUSE);
		GUI.DrawTexture(position, this.m_imgList[6]);
		switch (GameState.Instance.GetState())
		{
			case GameState.GAMESTATE.ROOM:
			case GameState.GAMESTATE.LOADLEVEL:
			case GameState.GAMESTATE.RESULT:
				return;
			default:
			{
				PlayerNode component = base.GetComponent<PlayerNode>();
				if (component == null)
				{
					return;
				}
				if (component.IsDead())
				{
					return;
				}
				Rect rankRect = this.GetButtonRect(GAMEBUTTON.RANK);
				// Crosshair base size is the RANK button height, 10% of screen height. It is
				// scaled by (100 - accuracy) / 100; at 1080 height with accuracy 60 that gives 108
				// * 0.4 = 43.2 px.
				float baseSize = rankRect.height;
				GearManager.WeaponSlot gear = component.GetCurrentGearInfo();
				if (gear != null)
				{
					float accuracyScale = gear.CurrentAccuracy;
					accuracyScale = (100f - accuracyScale) * 0.01f;
					baseSize *= accuracyScale;
				}
				if (!PlayerManager.inst.IsMinimapVisible())
				{
					float width = baseSize;
					if (this.m_isCharging)
					{
						// The charge value can reach 2 in step 1, so it is capped at 1 here; the
						// crosshair grows to at most twice the base size.
						float cappedCharge = this.m_chargeValue;
						if (cappedCharge > 1f)
						{
							cappedCharge = 1f;
						}
						width += cappedCharge * baseSize;
						Rect position2 = new Rect(Screen.width / 2 - width / 2f, Screen.height / 2 - width / 2f, width, width);
						this.DrawCrosshair(position2, component.HasAimAssist());
						if (component.HasAimAssist())
						{
							Rect position3 = new Rect(position2.x, position2.y + position2.height, position2.width, position2.height * 0.3f);
							this.DrawRect(position3, new Color(0f, 0f, 0f, 0.4f));
							GUI.Label(position3, component.GetTargetName());
						}
					}
					else
					{
						// With an aim offset of 0.5 and base 43.2 the box is 43.2 + 0.5 * 43.2 =
						// 64.8 px wide.
						width += (1f - component.GetAimOffset()) * baseSize;
						Rect position4 = new Rect(Screen.width / 2 - width / 2f, Screen.height / 2 - width / 2f, width, width);
						this.DrawCrosshair(position4, component.HasAimAssist());
						if (component.HasAimAssist())
						{
							Rect position5 = new Rect(position4.x - position4.width * 0.5f, position4.y + position4.height, position4.width * 2f, position4.height * 0.6f);
							this.DrawRect(position5, new Color(0f, 0f, 0f, 0.4f));
							GUI.Label(position5, component.GetTargetName(), GameHolder.inst.GetSkin().GetStyle("Text16"));
						}
					}
				}
				if (this.m_hideButtons)
				{
					return;
				}
				Rect fireRect = this.GetButtonRect(GAMEBUTTON.FIRE);
				if (component.IsAutoShoot())
				{
					// In auto-shoot mode the fire button is drawn 10% larger and nudged up and
					// left.
					Rect position6 = new Rect(fireRect.x - fireRect.width * 0.02f, fireRect.y - fireRect.height * 0.05f, fireRect.width * 1.1f, fireRect.height * 1.1f);
					if (this.m_activeButton == GAMEBUTTON.FIRE)
					{
						GUI.DrawTexture(position6, this.m_imgList[28]);
					}
					else
					{
						GUI.DrawTexture(position6, this.m_imgList[28]);
					}
				}
				else
				{
					GUI.DrawTexture(fireRect, this.m_imgList[1]);
				}
				Rect position7 = this.GetButtonRect(GAMEBUTTON.SCOPE);
				GUI.DrawTexture(position7, this.m_imgList[2]);
				Rect position8 = this.GetButtonRect(GAMEBUTTON.MELEE);
				GUI.DrawTexture(position8, this.m_imgList[3]);
				Rect position9 = this.GetButtonRect(GAMEBUTTON.GRENADE);
				GUI.DrawTexture(position9, this.m_imgList[4]);
				Rect position10 = this.GetButtonRect(GAMEBUTTON.COVER);
				GUI.DrawTexture(position10, this.m_imgList[12]);
				Rect position11 = this.GetButtonRect(GAMEBUTTON.RELOAD);
				GUI.DrawTexture(position11, this.m_imgList[20]);
				// The circle texture is drawn over the reload and gear icons to frame them.
				GUI.DrawTexture(position11, this.m_imgList[22]);
				Rect position12 = this.GetButtonRect(GAMEBUTTON.GEAR);
				GUI.DrawTexture(position12, this.m_imgList[21]);
				GUI.DrawTexture(position12, this.m_imgList[22]);
				break;
			}
		}
	}

	/// <summary>
	/// Draws four arms just outside the rect's edges, so the box size sets the gap between them. At
	/// 1080 height each arm is 32.4 px long and 6.48 px thick; the red textures are used when isRed
	/// is true.
	/// </summary>
	private void DrawCrosshair(Rect rect, bool isRed = false)
	{
		float armLength = Screen.height * 0.03f;
		float armThickness = armLength * 0.2f;
		float halfThickness = armThickness * 0.5f;
		int textureIndex = (!isRed) ? 18 : 23;
		int textureIndex2 = (!isRed) ? 19 : 24;
		GUI.DrawTexture(new Rect(rect.x - armLength, rect.y + rect.height * 0.5f - halfThickness, armLength, armThickness), this.m_imgList[textureIndex]);
		GUI.DrawTexture(new Rect(rect.x + rect.width, rect.y + rect.height * 0.5f - halfThickness, armLength, armThickness), this.m_imgList[textureIndex]);
		GUI.DrawTexture(new Rect(rect.x + rect.width * 0.5f - halfThickness, rect.y - armLength, armThickness, armLength), this.m_imgList[textureIndex2]);
		GUI.DrawTexture(new Rect(rect.x + rect.width * 0.5f - halfThickness, rect.y + rect.height, armThickness, armLength), this.m_imgList[textureIndex2]);
	}

	/// <summary>
	/// Draws nothing without a living player and a current weapon slot. The panel is 20% of the
	/// screen in each direction, narrowed to 18% width when a right banner is shown.
	/// </summary>
	private void DrawPlayerInfo()
	{
		PlayerNode component = base.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		if (component.IsDead())
		{
			return;
		}
		GearManager.WeaponSlot slot = component.GetCurrentGearInfo();
		if (slot == null)
		{
			return;
		}
		Rect position = new Rect(Screen.width * 0.47f, Screen.height * 0.75f, Screen.width * 0.2f, Screen.height * 0.2f);
		if (GameHolder.inst.HasRightBanner())
		{
			position.width = Screen.width * 0.18f;
		}
		// Swaps to the second panel texture while the player is fully under water.
		GUI.DrawTexture(position, (component.GetWaterState() != PlayerNode.WATERSTATE.WATERUNDER) ? this.m_imgList[7] : this.m_imgList[25]);
		Rect position2 = new Rect(position.x - position.width * 0.23f, position.y + position.height * 0.08f, position.width * 0.56f, position.height * 0.4f);
		GUI.DrawTexture(position2, this.m_imgList[26]);
		GameData.WeaponInfo weaponInfo = GameData.Instance.GetWeaponInfoByOrderIndex(slot.ModelId);
		if (weaponInfo != null)
		{
			GUI.Label(new Rect(position2.x + position2.width * 0.05f, position2.y + position2.height * 0.08f, position2.width, position2.height * 0.2f), weaponInfo.Name, GameHolder.inst.GetSkin().GetStyle("Text8"));
			GUI.color = new Color(1f, 1f, 1f, 0.7f);
			GUI.DrawTexture(new Rect(position2.x + position2.width * 0.1f, position2.y, position2.width * 0.8f, position2.height), weaponInfo.Icon);
			GUI.color = Color.white;
		}
		int ammo = slot.AmmoInMagazine;
		Rect position3 = new Rect(position.x + position.width * 0.42f, position.y + position.height * 0.15f, position.width * 0.15f, position.height * 0.16f);
		GUI.Label(position3, ammo.ToString() + "/" + slot.AmmoReserve.ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
		Rect position4 = new Rect(position3.x, position3.y + position3.height, position3.width, position3.height);
		GUI.Label(position4, component.GetGrenadeCount().ToString(), GameHolder.inst.GetSkin().GetStyle("Text16"));
		Rect rect = new Rect(position.x + position.width * 0.07f, position.y + position.height * 0.47f, position.width * 0.61f, position.height * 0.28f);
		// The bar texture is drawn at full width inside a group that is as wide as the ratio
		// allows, so it is cut off instead of squashed; a ratio of 0.5 shows the left half.
		float fillWidth = rect.width * component.GetHealthRatio();
		GUI.BeginGroup(new Rect(rect.x, rect.y, fillWidth, rect.height));
		GUI.DrawTexture(new Rect(0f, 0f, rect.width, rect.height), this.m_imgList[8]);
		GUI.EndGroup();
		fillWidth = rect.width * component.GetHeartRatio();
		GUI.BeginGroup(new Rect(rect.x, rect.y, fillWidth, rect.height));
		GUI.DrawTexture(new Rect(0f, 0f, rect.width, rect.height), this.m_imgList[9]);
		GUI.EndGroup();
	}

	private void DrawScope()
	{
		if (!this.m_showScope)
		{
			return;
		}
		// GUI.color is saved and put back so the scope alpha does not tint later draws.
		Color color = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, this.m_scopeAlpha);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.m_imgList[14]);
		GUI.color = color;
	}

	private void DrawHitIndicator()
	{
		if (this.m_hitAlpha <= 0f)
		{
			return;
		}
		// Subtracts a quarter of the frame time per call, so at one call per frame full opacity
		// fades out in 4 seconds; the texture is not drawn on the call that reaches 0.
		this.m_hitAlpha -= Time.deltaTime / 4f;
		if (this.m_hitAlpha <= 0f)
		{
			this.m_hitAlpha = 0f;
		}
		else
		{
			Color color = GUI.color;
			GUI.color = new Color(color.r, color.g, color.b, this.m_hitAlpha);
			float num = Screen.height * 0.1f;
			this.DrawRotated(new Rect(Screen.width / 2 - num * 2f, Screen.height * 0.2f, num * 4f, num), this.m_hitAngle, this.m_imgList[11]);
			GUI.color = color;
		}
	}

	/// <summary>
	/// Pulses only while HP is above 0 and at most 30. Alpha climbs for about a second, then falls
	/// for about a second, and repeats.
	/// </summary>
	private void DrawLowHealth()
	{
		PlayerNode component = base.GetComponent<PlayerNode>();
		if (component == null)
		{
			return;
		}
		if (component.m_fHP > 30f || component.m_fHP <= 0f)
		{
			return;
		}
		if (this.m_dangerFadeIn)
		{
			this.m_dangerAlpha += Time.deltaTime;
			if (this.m_dangerAlpha >= 1f)
			{
				this.m_dangerFadeIn = false;
				this.m_dangerAlpha = 1f;
			}
		}
		else
		{
			this.m_dangerAlpha -= Time.deltaTime;
			if (this.m_dangerAlpha <= 0f)
			{
				this.m_dangerFadeIn = true;
				this.m_dangerAlpha = 0f;
			}
		}
		Color color = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, this.m_dangerAlpha);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.m_imgList[15]);
		GUI.color = color;
	}

	/// <summary>
	/// Only sets the title; the message stays as it was, so callers set m_popupMessage themselves.
	/// Opening with NONE closes the popup, because DrawPopup and HandleTouchDown both check for
	/// NONE.
	/// </summary>
	private void OpenPopup(POPUPTYPE type, string text)
	{
		Debug.Log("OnPopup = " + type);
		this.m_popupIcon = this.m_imgList[27];
		this.m_popupType = type;
		this.m_popupTitle = text;
	}

	/// <summary>
	/// Leaves the game when the popup was a leave confirmation, then clears the state and closes
	/// the popup in either case.
	/// </summary>
	private void OnPopupConfirm()
	{
		if (this.m_popupState == POPUPSTATE.LEAVE)
		{
			this.LeaveGame();
		}
		this.m_popupState = POPUPSTATE.NONE;
		this.OpenPopup(POPUPTYPE.NONE, string.Empty);
	}

	private void DrawPopup()
	{
		if (this.m_popupType == POPUPTYPE.NONE)
		{
			return;
		}
		// A half-transparent full-screen layer dims the HUD behind the popup.
		this.DrawRect(new Rect(0f, 0f, Screen.width, Screen.height), new Color(0f, 0f, 0f, 0.5f));
		float rowHeight = Screen.height * 0.075f;
		this.DrawRect(this.m_popupRect, Color.black);
		Rect titleRect = new Rect(this.m_popupRect.x, this.m_popupRect.y, this.m_popupRect.width, this.m_popupRect.height * 0.12f);
		this.DrawRect(new Rect(titleRect.x, titleRect.y, titleRect.width, 2f), new Color(1f, 0.5f, 0f, 0.8f));
		GUI.Label(titleRect, this.m_popupTitle, GameHolder.inst.GetSkin().GetStyle("Text16"));
		if (this.m_popupIcon != null)
		{
			Rect position = new Rect(this.m_popupRect.x + this.m_popupRect.width * 0.35f, this.m_popupRect.y + this.m_popupRect.height * 0.14f, this.m_popupRect.width * 0.3f, this.m_popupRect.height * 0.48f);
			GUI.DrawTexture(position, this.m_popupIcon);
		}
		GUI.color = new Color(1f, 0f, 0f, 0.8f);
		Rect messageRect = new Rect(this.m_popupRect.x, this.m_popupRect.y + this.m_popupRect.height * 0.6f, this.m_popupRect.width, this.m_popupRect.height * 0.12f);
		GUI.Label(messageRect, this.m_popupMessage, GameHolder.inst.GetSkin().GetStyle("Text16"));
		GUI.color = Color.white;
		// Buttons are three rows wide and 0.9 rows tall, placed 1.5 rows above the popup bottom;
		// OK and CANCEL sit 1.6 rows right and left of centre. At 1080 height a row is 81 px.
		Rect buttonRect = new Rect(this.m_popupRect.x + this.m_popupRect.width / 2f - rowHeight * 1.5f, this.m_popupRect.y + this.m_popupRect.height - rowHeight * 1.5f, rowHeight * 3f, rowHeight * 0.9f);
		Rect cancelRect = new Rect(buttonRect.x - rowHeight * 1.6f, buttonRect.y, buttonRect.width, buttonRect.height);
		Rect okRect = new Rect(buttonRect.x + rowHeight * 1.6f, buttonRect.y, buttonRect.width, buttonRect.height);
		string okText = "OK";
		switch (this.m_popupType)
		{
			case POPUPTYPE.YESNO:
			{
				Color color = GUI.color;
				GUI.color = Color.black;
				GUI.color = Color.white;
				if (this.DrawButton(okRect, okText, Color.white, true))
				{
					this.OnPopupConfirm();
				}
				if (this.DrawButton(cancelRect, "CANCEL", Color.white, true))
				{
					this.OpenPopup(POPUPTYPE.NONE, string.Empty);
					this.m_popupState = POPUPSTATE.NONE;
				}
				GUI.color = color;
				break;
			}
			case POPUPTYPE.OK:
				if (this.DrawButton(buttonRect, okText, Color.white, true))
				{
					this.OnPopupConfirm();
				}
				break;
		}
	}

	/// <summary>
	/// Returns true on the frame the button is clicked. It leaves GUI.color set to the given color,
	/// so the caller restores it.
	/// </summary>
	private bool DrawButton(Rect rect, string text, Color color, bool enabled = true)
	{
		this.DrawRect(rect, new Color(0f, 0f, 0f, 0.5f));
		if (enabled)
		{
			this.DrawRect(new Rect(rect.x, rect.y, rect.width, 2f), new Color(1f, 0.5f, 0f, 0.8f));
		}
		else
		{
			this.DrawRect(new Rect(rect.x, rect.y, rect.width, 2f), new Color(0.5f, 0.5f, 0.5f, 0.8f));
		}
		GUI.color = color;
		return GUI.Button(rect, text, GameHolder.inst.GetSkin().GetStyle("Text16"));
	}

	/// <summary>
	/// Outside play only DrawButtons runs, and there it draws just the pause button. Later calls
	/// draw on top of earlier ones, so the popup covers the rest of the HUD.
	/// </summary>
	private void OnGUI()
	{
		switch (GameState.Instance.GetState())
		{
			case GameState.GAMESTATE.ROOM:
			case GameState.GAMESTATE.LOADLEVEL:
			case GameState.GAMESTATE.RESULT:
				this.DrawButtons();
				return;
			default:
				this.DrawScope();
				this.DrawPlayerInfo();
				this.DrawButtons();
				this.DrawHitIndicator();
				this.DrawLowHealth();
				this.DrawPopup();
				return;
		}
	}

	/// <summary>
	/// Fills a rect by stretching the white dot texture tinted with the given color, then restores
	/// GUI.color.
	/// </summary>
	private void DrawRect(Rect rect, Color color)
	{
		Color previous = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(rect, this.m_imgList[17]);
		GUI.color = previous;
	}
}
