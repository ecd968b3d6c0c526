/*
 * Builds a height profile of the ground along x at one depth. The constructor casts rays straight
 * down against one collider at evenly spaced points and stores the hit heights. GetHeight then
 * looks them up by x without further raycasts, while SampleHeight does a single cast for one
 * point.
 */
using UnityEngine;

[System.Serializable]
public class GroundRange {
	
	
	
	const float TOP = 5;
	
	
	
	Range boundX;
	
	float[] heights;
	
	Collider collider;
	
	float z;
	
	float defaultHeight;
	
	
	
	public GroundRange( Range pRangeX, float pZ, float pDefaultHeight, int pPrecision, Collider pCollider ) {
		boundX = pRangeX;
		z = pZ;
		
		collider = pCollider;
		defaultHeight = pDefaultHeight;
		
		heights = new float[ pPrecision ];
		
		Cast();
	}
	
	void Cast() {
		// DECLARE RAYCASTING VARS
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();			
		
		for( int i = 0; i < heights.Length; i++ ) {
		
			// Samples start at the range's start and stop one step short of its end, e.g. 4
			// samples sit at ratios 0, 0.25, 0.5 and 0.75.
			float ratio = (float)i / (float)heights.Length;
			float x = boundX.Lerp( ratio );
			
			ray.origin = new Vector3( x, TOP, z );
			ray.direction = Vector3.down;
			
			// Rays start at y 5 and reach 10 units, down to y -5; with no collider or no hit, the
			// default height is stored.
			bool result = collider != null ? collider.Raycast( ray, out hit, 10 ) : false;
			
			if( result ) {
				heights[ i ] = hit.point.y;
			}
			else {
				Debug.LogWarning( ">>> NO GROUND FOUND!" );
				heights[ i ] = defaultHeight;
			}
		}
	}
	
	public float GetHeight( float pX ) {
		float ratio = boundX.Ratio( pX );
		
		// Scales by Length, as Cast does, with ratio 1 on the last sample. For example, 4 samples
		// with ratio 0.5 give index 2.
		int index = Mathf.Min( (int)Mathf.Floor( ratio * heights.Length ), heights.Length - 1 );
		
		return heights[ index ];
	}
	
	// STATIC SAMPLER TO USE DURING PLAY MODE
	public static float SampleHeight( float pX, float pZ, Collider pCollider ) {
		// A miss returns 0, not a default height.
		float result = 0;
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();
		
		ray.origin = new Vector3( pX, TOP, pZ );
		ray.direction = Vector3.down;
		
		if( pCollider.Raycast( ray, out hit, 10 ) ) {
			result = hit.point.y;
		}
		
		return result;
	}
}
