using UnityEngine;

/// <summary>
/// Effects of the local soldier's camera, added to it by PlayerNode.SetAsLocalUser: shakes on shots
/// and blasts, the red hit and damage flash, the grey view while dead, the control lock while
/// knocked down, the broken-screen strength on death, and a short look at a level's landmark.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public enum BROKENTYPE
	{
		SMALL,
		MEDIUM,
		HIGH
	}

	public static CameraManager instance;

	// shake
	private float m_fShakeTime;
	private float m_fShakeAmount;
	private Vector3 m_vShakeOffset = Vector3.zero;

	// hit / damage flash
	private float m_fFlashAlpha;

	// state
	private bool m_bAim;
	private bool m_bCameraLock;
	private Quaternion m_qLockRotation = Quaternion.identity;
	private bool m_bBroken;
	private BROKENTYPE m_eBroken = BROKENTYPE.MEDIUM;
	private CameraFilterPack_Color_GrayScale m_cfpGrayScale;

	// adventure camera
	private Transform m_transAdventure;
	private float m_fAdventureTime;
	private Quaternion m_qAdventureRotation = Quaternion.identity;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if( instance == this )
			instance = null;
	}

	public void Reset()
	{
		m_fShakeTime = 0.0f;
		m_fShakeAmount = 0.0f;
		transform.localPosition -= m_vShakeOffset;
		m_vShakeOffset = Vector3.zero;
		m_fFlashAlpha = 0.0f;
		m_bAim = false;
		m_bCameraLock = false;
		m_bBroken = false;
		m_transAdventure = null;
		m_fAdventureTime = 0.0f;
		SetGrayScaleEnabled( false );
	}

	// The scope view stays steady: shakes are not applied while aiming.
	public void SetAim( bool bAim )
	{
		m_bAim = bAim;
	}

	// Looks at the given landmark for three seconds, then turns back.
	public void ShowAdventureCamera( Transform target )
	{
		if( m_transAdventure == null )
			m_qAdventureRotation = transform.localRotation;
		m_transAdventure = target;
		m_fAdventureTime = 3.0f;
	}

	public void OnShootShake( float fPower )
	{
		OnExplosssionShake( 0.2f, fPower * 0.001f );
	}

	public void OnExplosssionShake( float fTime, float fAmount )
	{
		if( fTime < m_fShakeTime && fAmount < m_fShakeAmount )
			return;
		m_fShakeTime = fTime;
		m_fShakeAmount = fAmount;
	}

	public void PlayHitEffect()
	{
		m_fFlashAlpha = Mathf.Max( m_fFlashAlpha, 0.3f );
	}

	public void PlayDamageEffect( float fDamage )
	{
		m_fFlashAlpha = Mathf.Max( m_fFlashAlpha, Mathf.Clamp( fDamage * 0.01f, 0.3f, 0.8f ) );
	}

	// PlayerNode.SetGrayScaleEnabled: on at death and on the result screen, off at respawn.
	public void SetGrayScaleEnabled( bool enabled )
	{
		if( enabled && m_cfpGrayScale == null )
			m_cfpGrayScale = gameObject.AddComponent<CameraFilterPack_Color_GrayScale>();
		if( m_cfpGrayScale != null )
			m_cfpGrayScale.enabled = enabled;
	}

	// PlayerNode.SetCameraLock: the view keeps its rotation while locked.
	public void SetCameraLock( bool locked )
	{
		m_bCameraLock = locked;
		m_qLockRotation = transform.rotation;
	}

	// Die turns it on with the strength of the kill, RespawnPlayer turns it off.
	public void SetBroken( bool enable, BROKENTYPE type )
	{
		m_bBroken = enable;
		m_eBroken = type;
	}

	void LateUpdate()
	{
		transform.localPosition -= m_vShakeOffset;
		m_vShakeOffset = Vector3.zero;
		if( m_fShakeTime > 0.0f )
		{
			m_fShakeTime -= Time.deltaTime;
			if( !m_bAim )
			{
				m_vShakeOffset = Random.insideUnitSphere * m_fShakeAmount;
				transform.localPosition += m_vShakeOffset;
			}
		}

		if( m_fFlashAlpha > 0.0f )
		{
			m_fFlashAlpha -= Time.deltaTime;
		}

		if( m_transAdventure != null )
		{
			m_fAdventureTime -= Time.deltaTime;
			if( m_fAdventureTime > 0.0f )
			{
				transform.LookAt( m_transAdventure.position );
			}
			else
			{
				transform.localRotation = m_qAdventureRotation;
				m_transAdventure = null;
			}
		}

		if( m_bCameraLock )
		{
			transform.rotation = m_qLockRotation;
		}
	}

	void OnGUI()
	{
		if( m_fFlashAlpha <= 0.0f )
			return;
		Color color = GUI.color;
		GUI.color = new Color( 1.0f, 0.0f, 0.0f, m_fFlashAlpha );
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), Texture2D.whiteTexture );
		GUI.color = color;
	}
}
