/*
 * Turns mouse, touch or joystick input into calls on a UX_Player component on the same GameObject.
 * OnGUI reads touches on Android and iOS and mouse events elsewhere, and adds joystick axes when
 * m_bUseJoystick is true. A press counts only if it starts on the right half of the screen. Drags
 * are forwarded as deltas, and a release sends HandleTouchUp followed by a zero drag. m_bPressed
 * and m_bDragging carry state between separate GUI events.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {

    private bool m_bPressed = false;
	private int m_nTouchId = -1;
    
    private bool m_bDragging = false;
    private Vector2 m_v2StartPos = new Vector3( 0, 0, 0 );
    private Vector2 m_v2Delta = new Vector3( 0, 0, 0 );
    private EventType m_eLastEvent = EventType.MouseUp;
    private bool m_bUseJoystick = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // 마우스 동작
    void HandleMouse()
    {
        Event e = Event.current;
        switch (e.type)
        {
            case EventType.MouseDown:
                Vector2 tagPos = e.mousePosition;
                // Event positions use GUI coordinates from the top-left. On a 1920-wide screen a
                // press at x = 1000 starts control and one at x = 900 is ignored; -1 is passed as
                // the touch id for the mouse.
                if ( tagPos.x > Screen.width / 2 )
                {
                    m_bPressed = true;
                    m_bDragging = false;

                    UX_Player scr_player = GetComponent<UX_Player>();
                    if (scr_player != null)
                    {
                        scr_player.HandleTouchDown(e.mousePosition , -1);
                    }
                }
            break;

            case EventType.MouseDrag:
                UX_Player scr_player_drag = GetComponent<UX_Player>();
                // Deltas are forwarded only after a right-half press, but m_bDragging is set for
                // any drag.
                if (scr_player_drag != null && m_bPressed )
                {
                    scr_player_drag.HandleDrag(e.delta );
                }
                m_bDragging = true;
                break

                ;
            case EventType.MouseUp:
                if (m_bPressed)
                {
                    // 커서 위치 알려주기
                    UX_Player scr_player = GetComponent<UX_Player>();
                    if (scr_player != null)
                    {
                        scr_player.HandleTouchUp(e.mousePosition , -1);
                    }
                    m_bPressed = false;

                    // 이동량 알려주기
                    if (scr_player != null)
                    {
                        scr_player.HandleDrag(new Vector2(0, 0));
                    }
                    m_bDragging = false;
                }
            break;

            // Events that follow a drag, such as Layout and Repaint, send a zero delta, so
            // UX_Player's last delta is overwritten until the next drag event.
            default:
                if (m_bDragging)
                {
                    UX_Player scr_player = GetComponent<UX_Player>();
                    if (scr_player != null && m_bPressed)
                    {
                        scr_player.HandleDrag(new Vector2(0, 0));
                    }
                }
                break;
        }
    }

    void HandleTouches()
    {
        // 멀티터치 처리
        UX_Player scr_player = GetComponent<UX_Player>();
        if (scr_player == null)
        {
            return;
        }

        // 모든 터치에 대해 순서대로 처리
        foreach (Touch finger in Input.touches)
        {
            // Touch y counts from the bottom; flipping it matches the mouse's top-left
            // coordinates, so y = 1000 on a 1080-high screen becomes 80.
            Vector2 pos = new Vector2(finger.position.x, Screen.height - finger.position.y);

            // 기존 패드가 있으면 넘긴다
            if ( scr_player.GetActiveTouchId() >= 0 && scr_player.GetActiveTouchId() != finger.fingerId )
            {
                continue;
            }

            switch (finger.phase)
            {
                case TouchPhase.Began:
                    if (pos.x > Screen.width / 2)
                    {
                        m_bDragging = false;
                        scr_player.HandleTouchDown(pos, finger.fingerId);
                    }
                    break;

                case TouchPhase.Moved:
                    if (pos.x > Screen.width / 2)
                    {
                        // The delta has x negated and y left in Input's up-positive space, unlike
                        // pos.
                        scr_player.HandleDrag(new Vector2( -finger.deltaPosition.x , finger.deltaPosition.y ));
                        m_bDragging = true;
                    }
                    break;

                // Release is not limited to the right half, so lifting the tracked finger anywhere
                // ends the press.
                case TouchPhase.Ended:
                    // 커서 위치 알려주기
                    m_bDragging = false;
                    m_bPressed = false;
                    scr_player.HandleTouchUp(pos, finger.fingerId);

                    // 이동량 알려주기
                    scr_player.HandleDrag(new Vector2(0, 0));

                    break;

                // Stationary and Canceled land here. While dragging they send a zero delta, so a
                // finger held still stops the movement.
                default:
                    if (m_bDragging && scr_player != null)
                    {
                        scr_player.HandleDrag(new Vector2(0, 0));
                    }
                    break;

            }
        }
    }

    void HandleJoystick()
    {
        UX_Player scr_player = GetComponent<UX_Player>();

        // 이동량 알려주기
        if (scr_player != null)
        {
            // Axes are scaled by 3 and vertical is inverted: Horizontal2 at 1 gives x = 3, and
            // Vertical2 at 1 gives y = -3.
            scr_player.HandleDrag(new Vector2(Input.GetAxis("Horizontal2") * 3, Input.GetAxis("Vertical2") * -3));
        }
    }

    /// <summary>
    /// OnGUI can run several times per frame, once per GUI event. The mouse is handled by its event;
    /// touches are read from Input, which holds one state a frame, so only on the repaint event.
    /// </summary>
    void OnGUI()
    {
         if ( m_bUseJoystick )
         {
             HandleJoystick();       // 게임 컨트롤 조이스틱
         }

         // In the editor, Application.platform reports the editor platform, so play mode there
         // takes the mouse path.
         if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
         {
            if (Event.current.type == EventType.Repaint)
                HandleTouches();       // 안드로이드(폰/태블릿) 스크린 패드
         }
         else
         {
             HandleMouse();    // 마우스 테스트
         }
    }
}
