/*
 * Drives a chase camera that sits distance units behind its target along the target's yaw and
 * eases toward the target's height plus height. It then looks at the target with a height offset
 * and shake jitter added. Each frame, Update reads a virtual joystick from touches, or from Fire1
 * and the mouse on other platforms. It clamps the drag to a circle around the joystick centre and
 * turns the target's yaw by the drag's x, and LateUpdate then follows that yaw. StartShake arms a
 * short timer that ShakeCamera counts down, jittering the look point until it runs out.
 */
using UnityEngine;


public class PivotFollow : MonoBehaviour
{
    #region 전역 변수.
    public Transform            target;
    public float                distance = 10.0f;
    public float                height = 5.0f;
    public float                heightDamping = 2.0f;
    public float                rotationDamping = 3.0f;
    /// <summary>
    /// Remaining shake time in seconds. StartShake sets 0.12 and ShakeCamera subtracts deltaTime
    /// times decreaseFactor, so with a factor of 1 a shake lasts about 0.12 seconds.
    /// </summary>
    public float                shake = 0;
    public float                shakeAmount = 0.3f;
    public float                decreaseFactor = 1.0f;
    public Vector2              joystickPosition = new Vector2(135, 135);
    public Vector2              speed = new Vector2(2, 100);
    
	public float                zoneRadius = 100;
	public float                touchSize = 30;
	public float                deadZone = 20;
	/// <summary>
	/// Subtracted from zoneRadius to give the drag limit; when it is 0 the limit is zoneRadius
	/// itself.
	/// </summary>
	public float                touchSizeCoef;

    protected Vector2           joystickAxis = new Vector2();
    protected Vector2           joystickValue = new Vector2();
    public Vector2              joyTouch = new Vector2();

    private Vector2             _joystickCenter;
    private bool                _enaReset = false;         // Reset 가능여부
    private bool                _enaZoom = false;          // Zoom 가능여부

    // 무브먼트
    [SerializeField]    
    private Vector2             _smoothing = new Vector2(20, 20);
    /// <summary>
    /// Finger id that owns the joystick, or -1 when no finger owns it; the mouse path uses 1 as its
    /// id.
    /// </summary>
    private int                 _joystickIndex = -1;

    // 캐릭터 진동
    private bool        m_bShake = false;
    /// <summary>
    /// Random offset added to the look point, not to the camera position, so a shake tilts the view
    /// without moving the camera.
    /// </summary>
    private Vector3     m_vShakePos = Vector3.zero;
	#endregion
    #region 전역 프로퍼티.
    public Vector2 Smoothing
    {
        get { return _smoothing; }
        // Each component is clamped to at least 0.1.
        set
        {
            _smoothing = value;
            if (_smoothing.x < 0.1f)
                _smoothing.x = 0.1f;
            if (_smoothing.y < 0.1)
                _smoothing.y = 0.1f;
        }
    }
	#endregion
	#region Unity Callback Func.
    // Use this for initialization
    void Start()
    {
        // The centre is copied before joystickPosition is rescaled, so it starts at the serialized
        // position, not the scaled one.
        _joystickCenter   = joystickPosition;
        _enaReset  = false;

        // Sizes scale with screen height. At 1080 pixels the joystick sits at about 227,227, the
        // zone radius is about 168 and the touch size about 84.
        float fModSize = Screen.height * 0.21f;
        joystickPosition.x = fModSize;
        joystickPosition.y = fModSize;
        zoneRadius         = Screen.height * 0.156f;
        touchSize          = Screen.height * 0.078f;
    }

    public void SetTarget(Transform pTarget)
    {
        target = pTarget;
    }

    public void ChangeHeight(float fModifyHeight)
    {
        // Adds to the running offset that raises the look point in LateUpdate; ResetHeightModifier
        // clears it.
        m_fModifyHeight += fModifyHeight;
    }

    public void ResetHeightModifier()
    {
        m_fModifyHeight = 0.0f;
    }

    public void StartShake(float amount = 0.3f)
    {
        m_vShakePos = Vector3.zero;
        shake = 0.12f;
        shakeAmount = amount;
        m_bShake = true;
    }

    /// <summary>
    /// Clears the timer and the offset but leaves m_bShake true. ShakeCamera then keeps calling
    /// this each frame, holding the offset at zero until the next StartShake.
    /// </summary>
    private void Camearshake_reset()
    {
        shake = 0.0f;
        m_vShakePos = Vector3.zero;
        m_bShake = true;
    }
    
    public float m_fModifyHeight = 0.0f;
    // Update is called once per frame
    void LateUpdate()
    {
        if (!target)
            return;

        // Runs first so that this frame's offset is the one used in the LookAt below.
        ShakeCamera();

        float targetRotationAngle = target.eulerAngles.y;
        float targetHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // Yaw snaps straight to the target's yaw; only the height is eased.
        currentRotationAngle = targetRotationAngle;

        // With heightDamping 2 at 60 fps, the camera closes about 3% of the height gap each frame.
        currentHeight = Mathf.Lerp(currentHeight, targetHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        transform.position = target.position;
        // Steps back distance units opposite the target's facing. With yaw 90 and distance 10, the
        // camera ends 10 units toward negative x from the target.
        transform.position -= currentRotation * Vector3.forward * distance;
        // Keeps the eased height instead of the target's own height.
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        
        Vector3 targetPos = target.transform.position + new Vector3(0, m_fModifyHeight, 0) + m_vShakePos;
        transform.LookAt(targetPos);
    }

    private void ShakeCamera()
    {
        if (!m_bShake)
            return;

        if (shake > 0)
        {
            m_vShakePos = Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
            if (shake <= 0)
            {
                shake = 0.0f;
                Camearshake_reset();
            }
        }
        else
        {
            Camearshake_reset();
        }
    }

    /// <summary>
    /// Sets joyTouch to the drag from the joystick centre, clamped to radius zoneRadius minus
    /// touchSizeCoef. With radius 100, a drag of (120, 160) has length 200 and is scaled to (60,
    /// 80).
    /// </summary>
    void CalcualteTouchBasedOnPosition( Vector2 touchPosition )
    {
        joyTouch = new Vector2(touchPosition.x,  touchPosition.y) - _joystickCenter;

        if ((joyTouch/(zoneRadius - touchSizeCoef) ).sqrMagnitude > 1)
        {
			joyTouch.Normalize ();
			joyTouch *= zoneRadius - touchSizeCoef;
        }
    }
    
    /// <summary>
    /// Maps joyTouch to an axis of about -1 to 1 per component, removing deadZone from each side.
    /// With radius 100 and deadZone 20, an x of 60 gives (60-20)/80 = 0.5. Inside the dead circle
    /// both components are zero. A component under deadZone, while the other is outside it, keeps
    /// its raw fraction of the radius.
    /// </summary>
    void CalculateJoystickAxis ()
    {
        // 조이스틱 움직임이 감지 되었을때 수행할 코드.

        // joyTouch.sqrMagnitude 는 벡터 길이를 측정하는 함수. .sqrMagnitude는
        // Returns the squared magnitude of this vector (RO). ( 벡터의 길이 자승근 을 반환한다 )
        if ( joyTouch.sqrMagnitude > deadZone * deadZone ) { // if the vector length greater than deadzone

            joystickAxis = Vector2.zero;
            
            // abs : Returns the absolute value of f. 매개변수의 절대값을 반환한다.
            if ( Mathf.Abs (joyTouch.x) > deadZone ) {
                joystickAxis =  new Vector2((joyTouch.x - deadZone * Mathf.Sign(joyTouch.x)) / ((zoneRadius - touchSizeCoef) - deadZone), joystickAxis.y);
            } else {
				joystickAxis =  new Vector2(joyTouch.x / (zoneRadius-touchSizeCoef), joystickAxis.y); }
            
			if ( Mathf.Abs (joyTouch.y) > deadZone ) {
                joystickAxis =  new Vector2(joystickAxis.x,(joyTouch.y - deadZone * Mathf.Sign (joyTouch.y)) / ((zoneRadius-touchSizeCoef) - deadZone));
            } else {
                joystickAxis =  new Vector2(joystickAxis.x, joyTouch.y / (zoneRadius-touchSizeCoef)); 
			}
        } else {
            joystickAxis =  new Vector2(0,0);
        } 

        // speed 는 2차원 벡터값이며
        joystickValue =  new Vector2(speed.x * joystickAxis.x, speed.y * joystickAxis.y);

        // The turn reads joyTouch.x, so the turn rate follows the clamped drag in pixels rather
        // than joystickAxis.
        RotateTarget();
    }
    
    private void ResetJoystickCenter()
    {
        // Clears only the drag, which stops the turning; the centre stays where the last touch put
        // it.
        joyTouch = Vector2.zero;
        _enaReset = false;
    }

    private void RotateTarget()
    {
        if (!target)
            return;
        // Yaw changes by joyTouch.x degrees per second, so a drag 60 pixels right turns the target
        // 60 degrees per second.
        target.eulerAngles = new Vector3(
            target.eulerAngles.x,
            target.eulerAngles.y + joyTouch.x * Time.deltaTime,
            target.eulerAngles.z
            );
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            // The Input.touches contains the list of Touch. Use Input.touches[0]
            // to access the first Touch, available in Input.touchCount.
            foreach( Touch touch in Input.touches ) {
                // We check if a touch is finished because we want to reset the
                // joystick when we are finished (this avoid taking the joystick
                // if we ended the touch outside the joystick zone).
                // Note that the TouchPhase class regroup all possibility of the touch 
                // We can see that this class posess multiple values like : Began,Moved,Ended...
                // Then we check if we actually touch the screen..
                if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ) {
                    // Ending the owning finger frees the joystick and queues a reset, which runs
                    // after this frame's axis calculation.
                    if ( _joystickIndex == touch.fingerId ) {
                        _joystickIndex = -1;
                        _enaReset = true;
                    }
                }
                // This also runs for a finger that just ended, so its last position is still used
                // once before the reset clears joyTouch.
                if ( _joystickIndex == touch.fingerId ) {
                    CalcualteTouchBasedOnPosition( touch.position );
                }
                if ( touch.phase == TouchPhase.Began ) {
                    // Only one finger controls the joystick; new touches are ignored while it is
                    // owned.
                    if ( _joystickIndex != -1 ) {
                        continue;
                    }
                    
                    // A touch on the left half moves the centre there, pushed right so it is at
                    // least zoneRadius from the left edge. A touch on the right half keeps the
                    // previous centre.
                    if ( touch.position.x < Screen.width / 2 ) {
                        _joystickCenter = touch.position;
                        
                        if ( _joystickCenter.x <= zoneRadius ) {
                            _joystickCenter.x = zoneRadius;
                        }
                    }

					// The touch takes the joystick only within zoneRadius plus half of
					// touchSizeCoef of the centre. A right-half touch must therefore land near the
					// existing centre.
					if ( ( touch.position - _joystickCenter).sqrMagnitude < Mathf.Pow(zoneRadius + (touchSizeCoef/2f),2) ) {
                        _joystickIndex = touch.fingerId;
                    }
                }
            }
            
            // Runs every frame even with no touch, so a held drag keeps turning the target.
            CalculateJoystickAxis();
            
            if ( _enaReset ) {
                ResetJoystickCenter ();
            }
        }
        else
        {
            // Fire1 and the mouse stand in for a finger here, with id 1 as the owner.
            if ( Input.GetButtonUp("Fire1") )
            {
                _joystickIndex = -1;
                _enaReset = true;
            }
            
            if ( _joystickIndex == 1 ) {
                CalcualteTouchBasedOnPosition( Input.mousePosition );
            }
            
            if ( Input.GetButtonDown("Fire1") ) {
                    if ( Input.mousePosition.x < Screen.width / 2 ) {
                        _joystickCenter = Input.mousePosition;
                        
                        if ( _joystickCenter.x <= zoneRadius ) {
                            _joystickCenter.x = zoneRadius;
                        }
                    }
                    
					if ( ( ((Vector2)Input.mousePosition) - _joystickCenter).sqrMagnitude < Mathf.Pow(zoneRadius + (touchSizeCoef/2f),2) ) {
                    _joystickIndex = 1;
                }
            }
            
            // Unlike the touch path, the reset runs before the axis calculation, so the target
            // stops turning on the release frame itself.
            if ( _enaReset ) {
                ResetJoystickCenter ();
            }
            
            CalculateJoystickAxis();
        }
    }
	#endregion
	#region 내부 사용 함수.
    private void OnGUI()
    {
    }
	#endregion
}
