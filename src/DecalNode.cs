/*
 * Builds, once at Start, a 10 by 10 vertex grid mesh on this object and drapes it over whatever
 * lies below, giving a ground decal of size.x by size.z centred on the object. Exec adds the mesh
 * components and fills the grid, and OverGround sets each vertex height by casting a ray down.
 */
using UnityEngine;

public class DecalNode : MonoBehaviour {

	public Material material;
	public Vector3 size = new Vector3( 2f, 2f, 2f ) ;

	void Start(){
		Exec();
	}

	Vector3 OverGround( Vector3 cPos ){
		// Centres the grid: with size 2 the corners run from -1 to 1 in x and z.
		cPos -= new Vector3( size.x / 2.0f, 0.0f, size.z / 2.0f );

		// The ray starts 20 units above the object; a hit puts the vertex 0.1 above the ground, a
		// miss leaves it at 20. The offset is added to the object's position without its rotation
		// or scale.
		cPos.y = 20.0f;

		RaycastHit hit;
		if( Physics.Raycast( cPos + transform.position, -Vector3.up, out hit ) ){
			cPos.y = hit.point.y - transform.position.y + 0.1f;
		}

		return cPos;
	}

	void Exec(){
		MeshFilter filter	= (MeshFilter)gameObject.AddComponent( typeof( MeshFilter ) );
		MeshRenderer mr		= (MeshRenderer)gameObject.AddComponent( typeof( MeshRenderer ) );

		if ( material ) {
			gameObject.GetComponent<Renderer>().material = material;
		}
		else {
			gameObject.GetComponent<Renderer>().material.color = Color.white;
		}

		// The MeshFilter was just added with no mesh, so mesh gives it a new one to fill in.
		Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;

		int xCount = 10;
		int zCount = 10;

		int z = 0; 
		int x = 0;

		Vector3[] vertices		= new Vector3[ xCount * zCount ];
		Vector2[] uv			= new Vector2[ xCount * zCount ];
		Vector4[] tangents		= new Vector4[ xCount * zCount ];
		Vector2 uvScale			= new Vector2(1.0f / (xCount - 1), 1.0f / (zCount - 1));
		// Vertex spacing is size over 9 gaps, about 0.22 for size 2; the height set here is
		// replaced by OverGround.
		Vector3 sizeScale		= new Vector3(size.x / (xCount - 1), size.y, size.z / (zCount - 1));

		for( z = 0; z < zCount; ++z ) {
			for( x = 0; x < xCount; ++x ) {
				float adjust	= 1.0f;
				Vector3 vpos	= new Vector3( x, adjust, z );
				Vector3 pos		= OverGround( Vector3.Scale(sizeScale, vpos) );

				vertices[ z * xCount + x ]	= pos;
				uv[ z * xCount + x ]		= Vector2.Scale( new Vector2( x, z ), uvScale );

				Vector3 p0 = new Vector3( x-1, 1, z );
				Vector3 p1 = new Vector3( x+1, 1, z );

				Vector3 tangent = Vector3.Scale( sizeScale, p1 - p0 ).normalized;

				tangents[ z * xCount + x ] = new Vector4( tangent.x, tangent.y, tangent.z, -1.0f );
			}
		}

		mesh.vertices = vertices;
		mesh.uv = uv;

		// Two triangles per grid cell, 9 by 9 cells, 486 indices.
		int[] tris = new int[ ( zCount - 1 ) * ( xCount - 1 ) * 6 ];
		int index = 0;
		for( z = 0; z < zCount - 1; ++z ) {
			for( x = 0; x < xCount - 1; ++x ) {
				tris[index++] = z * xCount + x;
				tris[index++] = ( z + 1 ) * xCount + x;
				tris[index++] = z * xCount + x + 1;

				tris[index++] = ( z + 1 ) * xCount + x;
				tris[index++] = ( z + 1 ) * xCount + x + 1;
				tris[index++] = z * xCount + x + 1;
			}
		}

		mesh.triangles = tris;
		mesh.RecalculateNormals();
		// Tangents point along the grid's x direction.
		mesh.tangents = tangents;
	}
}
