/*
 * Keeps up to maxCount objects tagged like prefab alive. It spawns one every few frames at a
 * random spot 20 units above this object, with a random X scale.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public int radian;
	public Transform prefab;
	float timer = 0;
	int spawnInterval;
	public float maxCount = 0;
	// Use this for initialization
	void Start ()
	{
		if(GetComponent<Renderer>())GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag(prefab.tag);
		timer++;
		if(gos.Length < maxCount)
		{
			int i = spawnInterval;
			// With spawnInterval at its default of 0, the wait falls back to 10 frames; timer
			// counts frames, not seconds.
			if(i <= 0)i = 10;
			if(timer >= i)
			{
			Transform spawned = Instantiate(prefab,transform.position+new Vector3(Random.Range(-radian,radian),20,Random.Range(-radian,radian)),Quaternion.identity);
			spawned.transform.localScale = new Vector3(Random.Range(5,20),spawned.transform.localScale.x,spawned.transform.localScale.x);
		    timer = 0;
			}
		}
	}
}
