/*
 * Builds a three-point Spline from hidden, collider-less cubes in Start; PositionHandles then
 * places them at the start, the midpoint, and one unit below the end.
 */
using UnityEngine;

public class SplineNode : MonoBehaviour {
	
	Spline spline;
	private System.Collections.Generic.List<GameObject> mPointStack = new System.Collections.Generic.List<GameObject>();

	void Start () {
		spline = gameObject.AddComponent<Spline>();
		for (int i = 0; i < 3; i++) {
			GameObject point = GameObject.CreatePrimitive(PrimitiveType.Cube);
			mPointStack.Add(point);

			BoxCollider boxCol = point.GetComponent<BoxCollider>();
			if (boxCol != null) {
				Destroy(boxCol);
			}
		
			Renderer rend = point.GetComponent<Renderer>();
			if (rend != null) {
				rend.enabled = false;
			}

			
			spline.controlPoints[i] = point;
		}
	}

    /// <summary>
    /// Needs Start to have run first, or mPointStack is empty. Example: p1 (0,0,0) and p2 (4,2,0)
    /// give (0,0,0), (2,1,0) and (4,1,0).
    /// </summary>
    public void PositionHandles(Vector3 p1, Vector3 p2)
    {
        mPointStack[0].transform.position = p1;
        mPointStack[1].transform.position = p1 + (p2-p1)/2.0f;
        mPointStack[2].transform.position = p2 + new Vector3(0.0f, -1.0f, 0.0f);
    }
	
	void Update () {}
}
