using UnityEngine;

/// <summary>
/// Sits on the bullet effects (FX_BulletNormal, FX_BulletLow). FXManager hands it the root of the
/// hierarchy that spawned the bullet.
/// </summary>
public class Damage : MonoBehaviour
{
	private Transform m_transOwner;

	public void SetUserData( Transform owner )
	{
		m_transOwner = owner;
	}
}
