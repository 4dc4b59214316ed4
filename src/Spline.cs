/*
 * Draws a smooth cubic Hermite curve through controlPoints using a LineRenderer. Start makes sure
 * a LineRenderer with an additive particle material exists. Update then resamples every segment
 * from the points' current positions, so moving the points reshapes the line. Interior tangents
 * are half the span between neighbours, and end tangents are the segment's own chord.
 */
using UnityEngine;

/** Creates a Catmull-Rom Spline out of n control points. */
public class Spline : MonoBehaviour {
	/** The spline's control points */
	public GameObject[] controlPoints = new GameObject[3];
	
	/** The color of the spline */
	public Color color = Color.white;
	
	/** The width of the spline */
	public float width = 0.2f;
	
	/** The interpolation resolution used to represent the spline. */
	public int numberOfPoints = 20;
	
	void Start () {
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		
		if (null == lineRenderer ) {
			gameObject.AddComponent<LineRenderer>();
		}
		
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.useWorldSpace = true;
		lineRenderer.material = new Material( Shader.Find("Particles/Additive"));
	}
	
	void Update () {
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		if ( null == lineRenderer || controlPoints == null || controlPoints.Length < 2 ) {
			return;
		}
		
		lineRenderer.SetColors(color,color);
		lineRenderer.SetWidth(width,width);
		
		if ( numberOfPoints < 2 ) {
			numberOfPoints = 2;
		}
		
		// numberOfPoints vertices per segment; three control points at 20 give 40 vertices.
		lineRenderer.SetVertexCount( numberOfPoints * ( controlPoints.Length - 1 ) );
		
		for( int i=0;i< controlPoints.Length - 1; i++ ) {
			
			// A missing point or neighbour stops drawing for this frame.
			if ( null == controlPoints[i] || null == controlPoints[ i + 1 ] || ( i > 0 && null == controlPoints[i-1]  ) || ( i < controlPoints.Length - 2 && null == controlPoints[ i + 2 ]) ) {
				return;
			}
			Vector3 p0,p1,m0,m1;
			p0 = controlPoints[i].transform.position;
			p1 = controlPoints[i+1].transform.position;
			
			// define m0
			if ( i > 0 ) {
				m0 = 0.5f * ( controlPoints[i + 1].transform.position - controlPoints[i - 1].transform.position );
			}
			else {
				m0 = controlPoints[i + 1].transform.position - controlPoints[i].transform.position;
			}
			
			// define m1		
			if ( i < controlPoints.Length - 2 ) {
				m1 = 0.5f * ( controlPoints[i + 2].transform.position - controlPoints[i]. transform.position );
			}
			else {
				m1 = controlPoints[ i + 1].transform.position - controlPoints[i].transform.position;
			}
			
			Vector3 position;
			float  t;
			// Inner segments stop short of t = 1 because the next segment starts there. The last
			// one uses 1/(n-1) so its final sample lands on the end point; with n = 20 inner
			// segments end at t = 0.95.
			float pointStep = 1.0f / numberOfPoints;
			
			if ( i == controlPoints.Length - 2 ) {
				pointStep = 1.0f / ( numberOfPoints - 1.0f );
			}
			
			for( int j=0;j < numberOfPoints; j++ ) {
				t = j * pointStep;
				// Hermite basis: t = 0 yields p0 and t = 1 yields p1.
				position = ( 2.0f * t * t * t - 3.0f * t * t + 1.0f) * p0
	                + (t * t * t - 2.0f * t * t + t) * m0
	                + (-2.0f * t * t * t + 3.0f * t * t) * p1
	                + (t * t * t - t * t) * m1;
				lineRenderer.SetPosition(j+i*numberOfPoints,position);
			}
		}
	}
}
