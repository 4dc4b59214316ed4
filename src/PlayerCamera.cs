using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    private CameraFilterPack_Color_GrayScale m_cfpGrayScale;

	// Use this for initialization
	void Start ()
    {
        // The filter is added at runtime and disabled at once, so the camera starts in colour.
        m_cfpGrayScale = gameObject.AddComponent(typeof(CameraFilterPack_Color_GrayScale)) as CameraFilterPack_Color_GrayScale;

        SetGrayScaleEnabled(false);
    }

    public void SetGrayScaleEnabled(bool bEnabled)
    {
        // The null check lets this be called before Start has run.
        if (m_cfpGrayScale != null)
            m_cfpGrayScale.enabled = bEnabled;
    }

    /// <summary>
    /// Turned on while this camera shows the player to a dead player (GameState's respawn
    /// countdown), whose view is then grey.
    /// </summary>
    public void EnablePlayerControlCamera(bool enable)
    {
        SetGrayScaleEnabled(enable);
    }
}
