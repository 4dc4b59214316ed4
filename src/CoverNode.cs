/*
 * Turns a box mesh's footprint into four cover faces and tracks how far along one chosen face a
 * character stands. Start builds the faces once from the mesh bounds. FindCover picks the face the
 * caller looks at and sets the blend, and Walk slides that blend along the face, setting the
 * occupied flag at either limit. The getters report position and normal from the chosen face and
 * blend.
 */
using UnityEngine;
using System.Collections.Generic;

[ ExecuteInEditMode ]
public class CoverNode : MonoBehaviour {

	public enum COVERTYPE
	{
		HIGH,
		LOW
	}

	public enum VAULTTYPE
	{
		NONE,
		LOW,
		HIGH
	}

	public enum WALKTYPE
	{
		NONE,
		RIGHT,
		LEFT
	}

	/// <summary>
	/// Indexed by face number 0 to 3 as built in Start; a face past the end of either list counts
	/// as false.
	/// </summary>
	public List<bool> m_listCull = new List<bool>();
	public List<bool> m_listAim = new List<bool>();
	public COVERTYPE m_CoverType;
	public VAULTTYPE m_VaultType;
	public WALKTYPE m_WalkType;
	public bool m_bVault;
	int m_iCoverID;

	bool mbCover;
	/// <summary>
	/// Blend along the current face, 0 at its start point and 1 at its end point.
	/// </summary>
	float m_fPos = 0.5f;
	float m_fTop;

	class Cover{
		public int Index;
		public Vector3 StartPoint;
		public Vector3 EndPoint;
		public Vector3 Normal;
		public Vector3 Midpoint;
		public Plane SegmentPlane;
		
		public float Weight;
		public float MinBlend;
		public float MaxBlend;
	}
	List<Cover> m_listCover = new List<Cover>();

	void Start () {

		m_fPos = 0.5f;

		Bounds bounds = (GetComponent( typeof( MeshFilter ) ) as MeshFilter).sharedMesh.bounds;

		// Corners at floor height: 0 and 1 on the max-z side, 2 and 3 on the min-z side, with 0
		// and 2 at max x.
		m_vPoint[ 0 ] = base.transform.TransformPoint( bounds.max.x, bounds.min.y, bounds.max.z );
		m_vPoint[ 1 ] = base.transform.TransformPoint( bounds.min.x, bounds.min.y, bounds.max.z );
		m_vPoint[ 2 ] = base.transform.TransformPoint( bounds.max.x, bounds.min.y, bounds.min.z );
		m_vPoint[ 3 ] = base.transform.TransformPoint( bounds.min.x, bounds.min.y, bounds.min.z );

		// Each normal runs from the opposite side toward this face, so it points out of the box;
		// faces go round the box in order 0 to 3.
		AddCoverInfo( m_vPoint[ 0 ], m_vPoint[ 1 ], _GetNormal( m_vPoint[ 2 ], m_vPoint[ 0 ] ) );
		AddCoverInfo( m_vPoint[ 1 ], m_vPoint[ 3 ], _GetNormal( m_vPoint[ 0 ], m_vPoint[ 1 ] ) );
		AddCoverInfo( m_vPoint[ 3 ], m_vPoint[ 2 ], _GetNormal( m_vPoint[ 1 ], m_vPoint[ 3 ] ) );
		AddCoverInfo( m_vPoint[ 2 ], m_vPoint[ 0 ], _GetNormal( m_vPoint[ 3 ], m_vPoint[ 2 ] ) );

		// Taken from mesh-local bounds, so the object's position and scale are not applied.
		m_fTop = Mathf.Max( bounds.min.y,bounds.max.y ); 
	}

	Vector3[] m_vPoint = new Vector3[ 8 ];

	Vector3 _GetNormal( Vector3 v1, Vector3 v2 ){

		return (v2 - v1).normalized;
	}

	void AddCoverInfo( Vector3 _left, Vector3 _right, Vector3 _normal ){
		Cover cover = new Cover();

		cover.Index			= m_listCover.Count;
		cover.StartPoint	= _left;
		cover.EndPoint		= _right;
		cover.Normal		= _normal;
		cover.Midpoint		= Vector3.Lerp( _left, _right, m_fPos );
		cover.SegmentPlane	= new Plane( _normal, cover.Midpoint );
		// Weight is 2.5 over the face length, so Walk's step of Weight times 0.025 moves 0.0625
		// world units along any face.
		cover.Weight		= 2.5f / Vector3.Distance( _left, _right );
		cover.MinBlend = 0.1f;
		cover.MaxBlend = 0.9f;

		_UpdateOffset( cover );

		m_listCover.Add( cover );
	}

	void _UpdateOffset( Cover _Cover ){

		// Short faces get tighter limits. For a 10-unit face Weight is 0.25, both later checks
		// match and the last wins, giving 0.06 to 0.94; weights from 0.5 to 1 keep 0.1 to 0.9.
		if( _Cover.Weight > 1f ){
			_Cover.MinBlend = 0.25f;
			_Cover.MaxBlend = 0.75f;
		}

		if( _Cover.Weight < 0.5f ){
			_Cover.MinBlend = 0.08f;
			_Cover.MaxBlend = 0.92f;
		}

		if( _Cover.Weight < 0.3f ){
			_Cover.MinBlend = 0.06f;
			_Cover.MaxBlend = 0.94f;
		}
	}

	public COVERTYPE GetCoverType(){
		return m_CoverType;
	}

	public float GetSignedAngle( Vector3 from , Vector3 to ){
		// Result lies in 0 to 360 around the world up axis, with values just under 360 folded to
		// near 0.
		var angle = Vector3.Angle( from, to );
		if( GetSideSign( from, to, Vector3.up ) == -1 ){
			angle = 360 - angle;
			if( angle > 359.9999f ){
				angle -= 360f;
			}
			return angle;
		}
		else {
			return angle;
		}
	}

	public int GetSideSign( Vector3 from , Vector3 to , Vector3 axis ){
		Vector3 cross = Vector3.Cross( from, to );
		float r = Vector3.Dot( cross, axis );
		if( r > 0.0 ){
			return 1;
		}else if( r < 0.0 ){
			return -1;
		}
		return 0;
	}

	public bool FindCover( Vector3 _vPos, Vector3 _vForward ){

		SetOccupied( false );

		float fMinAngle = 500f;
		
		for( int cnt = 0; cnt < m_listCover.Count; cnt++ ){
			if( IsCull( cnt ) ) continue;
			// 当たりそうだったら頑張ってみよう的な.
			if( m_listCover[ cnt ].SegmentPlane.GetSide( _vPos ) ){
				// Folded to its absolute value, this is 0 when the caller faces straight into the
				// face; faces 90 degrees or more off are skipped and the smallest wins.
				float fAngle = 180 - GetSignedAngle( _vForward, m_listCover[ cnt ].Normal );
				Vector2 vangle = new Vector2( fAngle, 0 );
				fAngle = vangle.magnitude;
				if( fAngle >= 90 ){
					continue;
				}
				if( fAngle < fMinAngle ){
					fMinAngle = fAngle;
				} else {
					continue;
				}
				m_iCoverID = cnt;
				// 当たったらいろいろ頑張ろう的な.
				Ray ray = new Ray( _vPos, _vForward );
				float dist = 0f;
				// The hit's distance from the start point over the face length gives the blend.
				// Example: a hit 1.6 along a 2-unit face gives 0.8, clamped to MaxBlend 0.75 and
				// marked occupied; a miss leaves the blend unchanged.
				if( m_listCover[ cnt ].SegmentPlane.Raycast( ray, out dist ) ){
					Vector3 hitPoint = ray.GetPoint( dist );
					float fCoverLength = Vector3.Distance( m_listCover[ cnt ].StartPoint, m_listCover[ cnt ].EndPoint );
					float fHitLength = Vector3.Distance( m_listCover[ cnt ].StartPoint, hitPoint );
					float ratio = fHitLength / fCoverLength;
					//フロア点が壁を外れる点がでることがあるので、そういう場合は結構な補正を掛ける処理を入れた
					if(ratio > 0.7f){
						ratio = m_listCover[ cnt ].MaxBlend;
						SetOccupied( true );
					}
					if(ratio < 0.3f){
						ratio = m_listCover[ cnt ].MinBlend;
						SetOccupied( true );
					}
					m_fPos = ratio;
				}
			}
		}

		if( fMinAngle < 500f ){
			return true;
		}

		// No usable face: the blend returns to the centre while the last face index is kept.
		m_fPos = 0.5f;

		return false;
	}

	public Vector3 GetCoverPosition(){

		// Guards against an empty face list, as before Start has run.
		if( m_iCoverID >= m_listCover.Count ){
			return Vector3.zero;
		}

		// Stands 0.3 out from the face along its outward normal.
		Vector3 vPos = Vector3.Lerp( m_listCover[ m_iCoverID ].StartPoint, m_listCover[ m_iCoverID ].EndPoint, m_fPos ) + m_listCover[ m_iCoverID ].Normal * 0.3f;

		return vPos;
	}

	public Vector3 GetCoverNormal(){

		if( m_iCoverID >= m_listCover.Count ){
			return Vector3.zero;
		}

		return m_listCover[ m_iCoverID ].Normal;
	}

	public float GetBlend(){
		return m_fPos;
	}

	public bool IsOccupied(){
		return mbCover;
	}

	public bool IsVault(){
		return m_bVault;
	}

	public VAULTTYPE GetVaultType(){
		return m_VaultType;
	}

	bool IsCull( int _idx ){
		if( _idx >= m_listCull.Count ) return false;
		return m_listCull[ _idx ];
	}
	bool IsAim( int _idx ){
		if( _idx >= m_listAim.Count ) return false;
		return m_listAim[ _idx ];
	}

	/// <summary>
	/// Steps to the neighbouring face, wrapping over four sides: right from 3 gives 0, left from 0
	/// gives 3.
	/// </summary>
	int GetNextId( bool _bRight ){
		int id = m_iCoverID;
		if( _bRight ){
			id += 1;
			if( id >= 4 ){
				id = 0;
			}
		}
		else {
			id -= 1;
			if( id < 0 ){
				id = 3;
			}
		}
		return id;
	}

	public bool IsNextAimed(){
		
		// Uses the direction of the last Walk, right by default.
		int id = GetNextId( m_bOldRight );

		if( IsAim( id ) ){
			return true;
		}

		return false;
	}

	public void SetOccupied( bool _bCover, bool _bChange = true ){
		mbCover = _bCover;
	}

	public void SetWalkType( WALKTYPE _type ){
		m_WalkType = _type;
	}

	public float GetHeight(){
		return m_fTop;
	}

	bool m_bOldRight = true;
	public void Walk( bool _bRight ){

		if( m_iCoverID >= m_listCover.Count ) return;

		float influence_rate = m_listCover[ m_iCoverID ].Weight;

		// Clamped at the face's blend limit, where the occupied flag is set; any step short of it
		// clears the flag.
		if( _bRight ) {
			m_fPos += influence_rate * 0.025f;
			if(m_fPos >= m_listCover[ m_iCoverID ].MaxBlend){
				m_fPos = m_listCover[ m_iCoverID ].MaxBlend;
				SetOccupied( true );
			}else {
				SetOccupied( false );
			}
		} else {
			m_fPos -= influence_rate * 0.025f;
			if(m_fPos <= m_listCover[ m_iCoverID ].MinBlend){
				m_fPos = m_listCover[ m_iCoverID ].MinBlend;
				SetOccupied( true );
			}else {
				SetOccupied( false );
			}
		}

		m_bOldRight = _bRight;
	}

	void FixedUpdate(){
		// Runs one Walk step per physics step while a walk type is set.
		switch( m_WalkType )
		{
		case WALKTYPE.RIGHT:Walk(true);break;
		case WALKTYPE.LEFT:Walk(false);break;
		}
	}

	void OnDrawGizmos(){
		Gizmos.color = new Color( 1, 0, 1 );
		foreach( Vector3 vPos in m_vPoint )
		{
			Gizmos.DrawCube( vPos, new Vector3( 0.2f, 0.2f, 0.2f ) );
		}
		Gizmos.color = new Color( 1, 0, 0 );
		for( int cnt = 0; cnt < m_listCover.Count; cnt++ ){
			if( IsCull( cnt ) )
				Gizmos.DrawLine( m_listCover[ cnt ].StartPoint, m_listCover[ cnt ].EndPoint );
		}
		Gizmos.color = new Color( 1, 1, 0 );
		for( int cnt = 0; cnt < m_listCover.Count; cnt++ ){
			if( IsAim( cnt ) )
				Gizmos.DrawLine( m_listCover[ cnt ].StartPoint + new Vector3(0f,0.1f,0f), m_listCover[ cnt ].EndPoint + new Vector3(0f,0.1f,0f) );
		}
	}

}
