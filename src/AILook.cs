/*
 * Aims and fires at tagged objects. With no target, it picks the nearest object carrying any
 * TargetTag tag. Each frame after that, it turns toward the target and fires one randomly chosen
 * weapon slot while roughly facing it. After three seconds the lock is dropped, and the next frame
 * searches again.
 */
using UnityEngine;
[RequireComponent(typeof(WeaponController))]
public class AILook : MonoBehaviour
{
	private int weaponIndex;
	private GameObject target;
	private WeaponController weapon;
	public string[] TargetTag = new string[] { "Enemy" };
	private float targetTime;
	// Use this for initialization
	private void Start()
	{
		weapon = GetComponent<WeaponController>();
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(target)
		{
			Quaternion lookRotation = Quaternion.LookRotation(target.transform.position - transform.position);
			transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation,Time.deltaTime * 3);
			
			Vector3 targetDir = (target.transform.position - transform.position).normalized;
			float dot = Vector3.Dot(targetDir,transform.forward);
			// Both vectors are unit length, so the dot product is the cosine of the angle between
			// them; 0.9 means firing only within about 26 degrees of forward.
			if ( dot > 0.9f )
			{
				if(weapon)weapon.LaunchWeapon(weaponIndex);
			}
			
			if(Time.time > targetTime+3)
			{
				target = null;
			}
		}
		else
		{
			float nearestDistance = int.MaxValue;
			for(int i=0;i<TargetTag.Length;i++)
			{
				if(GameObject.FindGameObjectsWithTag(TargetTag[i]).Length>0)
				{
					GameObject[] gos = GameObject.FindGameObjectsWithTag(TargetTag[i]);
					for(int j=0;j<gos.Length;j++)
					{
						float distance = Vector3.Distance(gos[j].transform.position,transform.position);
						if(nearestDistance>distance)
						{
							nearestDistance = distance;
							target = gos[j];
							// The int overload of Random.Range excludes its maximum, so the index
							// stays inside WeaponLists.
							if(weapon )weaponIndex = Random.Range(0 ,weapon.WeaponLists.Length);
							targetTime = Time.time;
						}
					}
				}
			}
		}
	}
}
