/*
 * Uses the quality setting at start as an index into m_listLOD, showing the object at that index
 * and hiding every other non-null entry.
 */
using UnityEngine;

public class LODNode : MonoBehaviour
{
    public GameObject[] m_listLOD;

    void Start()
    {
        int nLOD = GameSettings.Instance.GetSettingState(GameSettings.SETTINGTYPE.QUALITY);

        UpdateLOD(nLOD);
    }

    void UpdateLOD(int nIndex)
    {
        Debug.Log("UpdateLOD = " + nIndex);
            
        // An index past the list end returns early and leaves every object as it was. A negative
        // index matches no entry, so every non-null entry is hidden.
        if (nIndex >= m_listLOD.Length)
            return;

        for( int i = 0; i < m_listLOD.Length; ++i)
        {
            if (m_listLOD[i] == null)
                continue;

            if (nIndex == i)
            {
                SetLODSet(m_listLOD[i], true);
            }
            else
            {
                SetLODSet(m_listLOD[i], false);
            }
        }
    }

    void SetLODSet(GameObject gameObj, bool bActive)
    {
        gameObj.SetActive(bActive);
    }
}
