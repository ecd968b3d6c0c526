/*
 * Keeps a flat shadow under its parent fruit. Each frame the fruit's height gives one ratio, and
 * that ratio darkens and shrinks the shadow mesh together. The shadow is then pinned just above
 * the ground with no rotation. Awake must find the FruitController on the parent before Start and
 * Update use it.
 */
using UnityEngine;

public class FruitShadow : MonoBehaviour {
	
	const float GROUND_HEIGHT = 0.01f;
	
	FruitController fruit;
	Transform _fruitTransform;
	Transform _transform;
	Vector3 position ;
	Vector3 scale;
	Mesh _mesh;
	Color[] _colors;
	Color32[] _colors32;
	
	static readonly Color COLOR_FROM = new Color( 0, 0, 0, 0f );
	static readonly Color COLOR_TO = new Color( 0, 0, 0, 0.7f );
	static readonly Vector3 SCALE_FROM = Vector3.one;
	static readonly Vector3 SCALE_TO = new Vector3( 0.5f, 0.5f, 0.5f );
	static readonly Range HEIGHT = new Range( 5, 0 );
	
	void Awake() {
		fruit = transform.parent.GetComponent<FruitController>();
		_fruitTransform = fruit.transform;
		_transform = transform;
	}
	
	public void Start() {
		_mesh = GetComponentInChildren<MeshFilter>().mesh;
		
		_colors32 = _mesh.colors32;
		_colors = _mesh.colors;
		
		// A mesh without vertex colours returns empty arrays, so four entries are used instead.
		if( _colors.Length <= 0 )
			_colors = new Color[4];
		
		if( _colors32.Length <= 0 )
			_colors32 = new Color32[4];
		
		// Runs once now so the first frame already shows the right fade and size.
		Update();
	}
	
	void Update() {
		float ratio = HEIGHT.RatioFree( _transform.parent.position.y );
		// Color32.Lerp and Vector3.Lerp clamp the ratio: at 1 the shadow has alpha near 0.7 and
		// half scale, and at 0 it is invisible at full size.
		Color32 colorCurrent = Color32.Lerp( COLOR_FROM, COLOR_TO, ratio );
		
		for( int i = 0; i < _colors.Length; i++ )
			_colors[ i ] = colorCurrent;
		
		for( int i = 0; i < _colors32.Length; i++ )
			_colors32[ i ] = colorCurrent;
		
		_mesh.colors = _colors;
		_mesh.colors32 = _colors32;
		
		scale = Vector3.Lerp( SCALE_FROM, SCALE_TO, ratio );
		
		_transform.localScale = scale;
		
		position = _transform.position;
		// Stays at GROUND_HEIGHT while the fruit's bottom is above ground; a fruit at y 2 with
		// bottom 0.3 gives min(0.01, 1.71) = 0.01.
		position.y = Mathf.Min( GROUND_HEIGHT, _fruitTransform.position.y - fruit.bottom + GROUND_HEIGHT );
		
		// Cancels the rotation inherited from the fruit so the shadow lies flat.
		_transform.rotation = Quaternion.identity;
		_transform.position = position;
	}
	
	// MeshFilter.mesh made this copy for the shadow alone, so it goes with it.
	void OnDestroy() {
		Destroy( _mesh );
	}
	
	public void Dispose() {
		Destroy( gameObject );
	}
}
