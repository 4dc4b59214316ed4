/*
 * Sends a weapon number and a shoot flag to the Animator on this object, caching the Animator in
 * Start.
 */
using UnityEngine;

public class SkillNode : MonoBehaviour
{
	private Animator m_Anim;
	private int m_nCurrentNum = 0;
	
	// Use this for initialization
	void Start ()
	{
		m_Anim = gameObject.GetComponent<Animator>();
		// Returns at once, because the stored number already starts at 0.
		SetWeapon(0);
	}
	
	public void SetWeapon(int aiWeaponNum)
	{
		if(aiWeaponNum == m_nCurrentNum)
			return;
		
		m_nCurrentNum = aiWeaponNum;
		
		m_Anim.SetFloat("WeaponNumber", aiWeaponNum);
		m_Anim.SetBool("IsShoot", true);
	}
}
