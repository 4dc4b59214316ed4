/*
 * Draws a floating health bar, a name label and a country thumbnail above this object with Unity's
 * immediate-mode GUI, on each GUI pass during play. Other code calls the setters to store the
 * name, character id, ally flag, HP and visibility. OnGUI reads those fields and projects the
 * object's world position to screen to place the widgets. Start fills m_imgList, which OnGUI
 * indexes by health type. Two helpers measure how near the object's screen projection is to the
 * screen center, within a radius of 12% of screen width.
 */
using UnityEngine;

public class UX_NPCStatus : MonoBehaviour
{
    public Texture2D[] m_imgList = null;

    private int    m_iCharacter = 0;                // 캐릭터 정보를 가져옵니다.
    private bool   m_bAlly = false;              // 본인 팀의 정보를 가져옵니다.

    private float  m_fMaxHP = 100;                   // 최대 체력을 설정합니다.
    private float  m_fHP = 100;                 // 현재 체력을 설정합니다.
    private bool   m_bActive = true;                // 체력 위젯을 보여줍니다.

    private string m_sPlayerName = string.Empty;    // 유저 이름을 설정합니다.

    /***********************************************************************************
        Start
    ***********************************************************************************/

	void Start () {
        // Replaces any array set in the inspector. Index 0 is the bar background, and indexes 1
        // and 2 are fill textures chosen by healthType in OnGUI.
        m_imgList = new Texture2D[3];        
		m_imgList[0] = Resources.Load ("UI/Play/ui_gauge_normal") as Texture2D;
		m_imgList[1] = Resources.Load ("UI/Play/ui_gauge_overlay") as Texture2D;
		m_imgList[2] = Resources.Load ("UI/Play/ui_gauge_ally") as Texture2D;
	}

    /***********************************************************************************
        Public
    ***********************************************************************************/
    public void SetLabelText(string c_sName)
    {
        m_sPlayerName = c_sName;
        Debug.Log(c_sName);
    }

    public void SetIconId(int c_iCharacter)
    {
        m_iCharacter = c_iCharacter;
    }    

    public void SetAlly(bool c_bTeam)
    {
        m_bAlly = c_bTeam;
    }

    public void ResetGauge(float c_fHP)
    {
        // Sets both values, so the bar starts full. Passing zero hides the bar, because OnGUI
        // returns when HP is at or below zero.
        m_fMaxHP = c_fHP;
        m_fHP = c_fHP;
    }

    public void SetGaugeValue(float c_fHealth)
    {
        
        // Only the current value changes; OnGUI draws the fill width as this value divided by
        // m_fMaxHP.
        m_fHP = c_fHealth;
    }

    public void SetGaugeVisible(bool c_bActive)
    {
        m_bActive = c_bActive;
    }

    public bool IsNearScreenCenter()
    {
        // Radius in pixels; a screen 1920 wide gives 230.4.
        float screenSize = Screen.width * 0.12f;
        Vector3 center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Camera cam = Camera.main;
        Vector3 npcPos = cam.WorldToScreenPoint(transform.position);
        // Flips y into GUI coordinates, where the origin is the top left.
        npcPos.y = Screen.height - npcPos.y;

        float distance = (center - npcPos).magnitude;
        if (distance < screenSize)
        {
            return true;
        }
        return false;
    }

    public float GetCenterProximity()
    {
        float screenSize = Screen.width * 0.12f;
        Vector3 center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Camera cam = Camera.main;
        Vector3 npcPos = cam.WorldToScreenPoint(transform.position);
        npcPos.y = Screen.height - npcPos.y;

        float distance = (center - npcPos).magnitude;

        // Gives 1 at the center and 0 at the radius, and goes negative beyond it with no clamp.
        // With width 1920 and distance 115.2 the result is 0.5.
        float value = 1.0f - (distance / screenSize);

        return  value;
    }

    /***********************************************************************************
 * 2016.02.04
   Description: AI 정보를 업데이트합니다.
***********************************************************************************/
    void AI_UPDATE()
    {
        // In survival mode the ally flag keeps its last value.
        if (GameModeManager.inst.GetGameMode() == GameModeManager.GAMEMODE.SURVIVAL)
        {
            return;
        }

		// 블루진영
		PlayerNode pNode = this.gameObject.GetComponent<PlayerNode>();

		if (pNode == null) return;		
		m_bAlly = PlayerManager.inst.IsLocalOnTeam(pNode.m_bBlueteam) ? true : false;    
       
    }

    void OnGUI()
    {
        if (GameState.Instance.GetState() != GameState.GAMESTATE.PLAYING)
        {
            return;
        }

        switch (GameModeManager.inst.GetGameMode())
        {
        case GameModeManager.GAMEMODE.SURVIVAL:
            return;
        }

        if (PlayerManager.inst.IsMinimapVisible())
        {
            return;
        }

        if (m_fHP <= 0)
        {
            return;
        }

        if (!m_bActive)
        {
            return;
        }

        // Non-allies get type 1 and return just below, so only allies are drawn, using texture
        // index 2.
        int healthType = 1;
        if (m_bAlly)
            healthType = 2;

        if (healthType == 1)
        {
            return;
        }

        Camera thisCam = Camera.main;
        if (thisCam == null)
        {
            return;
        }

        // 현재 캐릭터가 보고 있는 정면인지 체크합니다.
        // 엄밀히 말하면, 카메라 시야가 그 캐릭터를 바라보고 있는지를 의미합니다.
        // 카메라보다 뒤에 있으면 안 보입니다! 
        Plane p = new Plane(thisCam.transform.forward, thisCam.transform.position);
        
        // Objects behind the camera would otherwise project to mirrored screen positions.
        if (p.GetSide(transform.position) == false)
        {            
            return;
        }

        Vector3 screenPos = thisCam.WorldToScreenPoint(transform.position);

        // 원거리 크기 조정
        float distance = screenPos.z / 10;
        
        GUIStyle gs = new GUIStyle();
        gs.fontSize = Mathf.CeilToInt(20 / distance);
        gs.alignment = TextAnchor.MiddleCenter;
        
        // Flips y into GUI coordinates.
        screenPos.y = Screen.height - screenPos.y;

        // UI 위아래 비율 재조정
        Vector2 uiSize = new Vector2(Screen.height * 0.08f, Screen.height * 0.01f);

        // Only the offsets shrink with depth; the size stays fixed. At height 1080 the size is
        // 86.4 by 10.8. At depth 10 the divisor is 1, so the bar sits 60.48 pixels left and 237.6
        // up from the projected point.
        Rect rect = new Rect(
            screenPos.x - (uiSize.x * 0.7f) / distance,
            screenPos.y - (uiSize.y * 22) / distance,
            uiSize.x,
            uiSize.y
            );
        
        GUI.DrawTexture(rect, m_imgList[0]);
        // The group clips the full-width fill to the HP fraction. For example, 50 of 100 HP shows
        // 43.2 of 86.4 pixels.
        GUI.BeginGroup(new Rect(rect.x, rect.y, uiSize.x * m_fHP / m_fMaxHP, uiSize.y));
        GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), m_imgList[healthType]);
        GUI.EndGroup();

        Color tempColor = GUI.color;
        // The previous GUI color is restored after the label, so later GUI drawing is not tinted.
        GUI.color = (healthType == 1) ? Color.red : Color.green;

        // Puts the name label 2.4 bar heights above the bar.
        Rect labelRect = new Rect(rect.x, rect.y - rect.height * 2.4f, rect.width, rect.height);

        GUI.Label(labelRect, m_sPlayerName, GameHolder.inst.GetResManager().GetStyle("Text16"));

        GUI.color = tempColor;

        Rect npcHead = new Rect(
            labelRect.x + labelRect.height * 2,
            rect.y + labelRect.height * 1.6f,
            labelRect.height * 3,
            labelRect.height * 2);

        CountryCatalog.Country country = CountryCatalog.inst.GetCountry(m_iCharacter);

        // When the character id has no country, the thumbnail is not drawn.
        if (country != null)
        {
            GUI.DrawTexture(npcHead, country.m_thumbTexture);
        }
    }
 }
