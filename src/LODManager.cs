/*
 * Reads the quality setting once at start and, if this object has a LODSwitcher, passes it as that
 * switcher's level.
 */
using UnityEngine;

public class LODManager : MonoBehaviour
{
    void Start()
    {
        int nLOD = GameSettings.Instance.GetSettingState(GameSettings.SETTINGTYPE.QUALITY);
        Debug.Log("nLOD = " + nLOD);

        // LOD 설정
        LODSwitcher sw = gameObject.GetComponent<LODSwitcher>();

        if (sw != null)
        {
            sw.SetLodLevel(nLOD);
        }
    }
}
