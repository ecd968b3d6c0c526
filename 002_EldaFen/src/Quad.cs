/*
 * Gives its GameObject a 1×1 plane showing texture with an unlit transparent shader. Start adds a
 * MeshFilter and MeshRenderer when missing, before Create uses both.
 */
using UnityEngine;

using Anima.MeshCreation;

public class Quad : MonoBehaviour
{
	public Texture2D texture;

	private MeshFilter mf;
	private MeshRenderer mr;

	private void Create()
	{
		mf.sharedMesh = AEMeshTool.CreatePlane(1f, 1f, false);
		
		// Each Start makes a new material.
		mr.sharedMaterial = new Material( Shader.Find("Anima/Unlit/Transparent/Texture VertexColor") );
		mr.sharedMaterial.mainTexture = texture;
	}

	private void Start()
	{
		mf = GetComponent<MeshFilter>();
		
		if( mf == null ) mf = gameObject.AddComponent<MeshFilter>();
		
		mr = GetComponent<MeshRenderer>();
		
		if( mr == null ) mr = gameObject.AddComponent<MeshRenderer>();
		
		Create();
	}

	private void Update()
	{
	
	}
}
