using UnityEngine;
namespace Anima.MeshCreation
{
	/// <summary>
	/// Anima Engine Mesh tool.
	/// </summary>
	public static class AEMeshTool
	{
		/// <summary>
		/// Creates the game object.
		/// </summary>
		/// <returns>The game object.</returns>
		/// <param name="name">Name of gameObject.</param>
		/// <param name="mesh">Game mesh.</param>
		/// <param name="material">Game Material.</param>
		/// <param name="sharedMesh">If set to <c>true</c> sharedMesh.</param>
		/// <param name="sharedMaterial">If set to <c>true</c> sharedMaterial.</param>
		public static GameObject CreateGameObject(string name, Mesh mesh, Material material, bool sharedMesh, bool sharedMaterial)
		{
			GameObject go = new GameObject(name);
			return CreateGameObject(go, mesh, material, sharedMesh, sharedMaterial);
		}

		/// <summary>
		/// Creates the game object.
		/// </summary>
		/// <returns>The game object.</returns>
		/// <param name="go">Anonimous gameObject.</param>
		/// <param name="mesh">Game mesh.</param>
		/// <param name="material">Game Material.</param>
		/// <param name="sharedMesh">If set to <c>true</c> sharedMesh.</param>
		/// <param name="sharedMaterial">If set to <c>true</c> sharedMaterial.</param>
		public static GameObject CreateGameObject(GameObject go, Mesh mesh, Material material, bool sharedMesh, bool sharedMaterial)
		{
			MeshFilter meshFilter = go.AddComponent<MeshFilter>();
			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			if (sharedMesh)
				meshFilter.sharedMesh = mesh;
			else
				meshFilter.mesh = mesh;
			if (sharedMaterial)
				renderer.sharedMaterial = material;
			else
				renderer.material = material;
			return go;
		}

		/// <summary>
		/// Creates the plane.
		/// 0	1
		/// 2	3	
		/// </summary>
		/// <returns>The plane.</returns>
		/// <param name="p">vertices array.</param>
		public static Mesh CreatePlane(Vector3[] p)
		{
			// A null array counts as 0 vertices, so both null and wrong-length input throw.
			int size = p != null ? p.Length : 0;
			if(size == 4)
				return CreatePlane(p[0], p[1], p[2], p[3]);
			throw new UnityException(string.Format("Could not create a plane by {0} vertices.", size));
		}

		/// <summary>
		/// Creates the plane.
		/// 0	1
		/// 2	3	
		/// </summary>
		/// <returns>The plane.</returns>
		/// <param name="p0">P0.</param>
		/// <param name="p1">P1.</param>
		/// <param name="p2">P2.</param>
		/// <param name="p3">P3.</param>
		public static Mesh CreatePlane(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			int[] triangles = new int[6 * 2];
			Vector2[] UV = new Vector2[4];
			Vector3[] vertices = new Vector3[4];
			vertices[0] = p0;
			vertices[1] = p1;
			vertices[2] = p2;
			vertices[3] = p3;
			// Two triangles, 0-2-1 and 1-2-3, split the quad along the 1-2 diagonal.
			triangles[0] = 0;
			triangles[1] = 2;
			triangles[2] = 1;
			triangles[3] = 1;
			triangles[4] = 2;
			triangles[5] = 3;

			// The top row (0,1) gets v = 1 and the bottom row (2,3) v = 0, so the texture is
			// upright.
			UV[0] = new Vector2(0, 1);
			UV[1] = new Vector2(1, 1);
			UV[2] = new Vector2(0, 0);
			UV[3] = new Vector2(1, 0);

			return new Mesh() { vertices = vertices, triangles = triangles, uv = UV };
		}

		/// <summary>
		/// Creates the area of attack plane.
		/// </summary>
		/// <returns>The area of attack plane.</returns>
		/// <param name="p">vertices array.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public static Mesh CreateAoAPlane(Vector3[] p, float width, float height)
		{
			// Exactly four inner corners are required, in the order 5, 6, 9, 10 of the grid below.
			int size = p != null ? p.Length : 0;
			if(size == 4)
				return CreateAoAPlane(p[0], p[1], p[2], p[3], width, height);
			throw new UnityException(string.Format("Could not create a plane by {0} vertices.", size));
		}

		/// <summary>
		/// Creates the area of attack plane.
		/// 0	1	2	3
		/// 4	5	6	7
		/// 8	9	10	11
		/// 12	13	14	15
		/// </summary>
		/// <returns>The area of attack plane.</returns>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		/// <param name="p5">P5.</param>
		/// <param name="p6">P6.</param>
		/// <param name="p9">P9.</param>
		/// <param name="p10">P10.</param>
		public static Mesh CreateAoAPlane(Vector3 p5, Vector3 p6, Vector3 p9, Vector3 p10, float width, float height)
		{
			int[] triangles = new int[9 * 2 * 3];
			Vector2[] UV = new Vector2[16];
			Vector3[] vertices = new Vector3[16];

			// vertices
			vertices [0] = p5 + new Vector3 (-width, 0, -height);
			vertices [1] = p5 + new Vector3 (0, 0, -height);
			vertices [2] = p6 + new Vector3 (0, 0, -height);
			vertices [3] = p6 + new Vector3 (width, 0, -height);
			vertices [4] = p5 + new Vector3 (-width, 0, 0);
			vertices [5] = p5;
			vertices [6] = p6;
			vertices [7] = p6 + new Vector3 (width, 0, 0);
			vertices [8] = p9 + new Vector3 (-width, 0, 0);
			vertices [9] = p9;
			vertices [10] = p10;
			vertices [11] = p10 + new Vector3 (width, 0, 0);
			vertices [12] = p9 + new Vector3 (-width, 0, height);
			vertices [13] = p9 + new Vector3 (0, 0, height);
			vertices [14] = p10 + new Vector3 (0, 0, height);
			vertices [15] = p10 + new Vector3 (width, 0, height);

			// triangles
			for (int i = 0; i < 3; i++) {
				triangles [0 + i * 6] = 0 + i;	// 0
				triangles [1 + i * 6] = 4 + i;	// 4
				triangles [2 + i * 6] = 1 + i;	// 1
				triangles [3 + i * 6] = 1 + i;	// 1
				triangles [4 + i * 6] = 4 + i;	// 4
				triangles [5 + i * 6] = 5 + i;	// 5
				triangles [18 + i * 6] = 4 + i;
				triangles [19 + i * 6] = 8 + i;
				triangles [20 + i * 6] = 5 + i;
				triangles [21 + i * 6] = 5 + i;
				triangles [22 + i * 6] = 8 + i;
				triangles [23 + i * 6] = 9 + i;
				triangles [36 + i * 6] = 8 + i;
				triangles [37 + i * 6] = 12 + i;
				triangles [38 + i * 6] = 9 + i;
				triangles [39 + i * 6] = 9 + i;
				triangles [40 + i * 6] = 12 + i;
				triangles [41 + i * 6] = 13 + i;
			}
			
			// texture
			UV [5] = new Vector2 (0, 1);
			UV [6] = new Vector2 (1, 1);
			UV [9] = new Vector2 (0, 0);
			UV [10] = new Vector2 (1, 0);
			// Border vertices copy the UV of the nearest inner corner. The texture spans only the
			// inner quad, and the border cells repeat its edge texels.
			UV [0] = UV [5]; UV [1] = UV [5]; UV [4] = UV [5];
			UV [2] = UV [6]; UV [3] = UV [6]; UV [7] = UV [6];
			UV [8] = UV [9]; UV [12] = UV [9]; UV [13] = UV [9];
			UV [11] = UV [10]; UV [14] = UV [10]; UV [15] = UV [10];

			return new Mesh() { vertices = vertices, triangles = triangles, uv = UV };
		}

		/// <summary>
		/// Create a plane with orientation.
		/// </summary>
		/// <returns>The plane.</returns>
		/// <param name="pos">Position.</param>
		/// <param name="forward">Forward.</param>
		/// <param name="up">Up.</param>
		/// <param name="width">Width.</param>
		/// <param name="rotation">Rotation.</param>
		public static Mesh CreatePlane(Vector3 pos, Vector3 forward, Vector3 up, float width, int rotation)
		{		
			// right = up x forward. With up = (0,1,0) and forward = (0,0,1) this gives (1,0,0).
			Vector3 right = Vector3.Cross (up.normalized, forward.normalized).normalized;
			Vector3[] vertices = new Vector3[4];
			int[] triangles = new int[6 * 2];
			Vector2[] UV = new Vector2[4];

			// The near edge is width long and centred on pos. The far edge is offset by forward as
			// given, so forward's length sets the plane's length.
			vertices [0] = pos + right * -width / 2f;
			vertices [1] = pos + right * width / 2f;
			vertices [2] = vertices [0] + forward;
			vertices [3] = vertices [1] + forward;

			triangles [0] = 0;
			triangles [1] = 2;
			triangles [2] = 1;
			triangles [3] = 1;
			triangles [4] = 2;
			triangles [5] = 3;

			// rotation 0 to 2 choose a UV turn. Any other value uses the same mapping as
			// CreatePlane(p0..p3).
			if (rotation == 0) {
				UV [0] = new Vector2 (0, 0);
				UV [1] = new Vector2 (0, 1);
				UV [2] = new Vector2 (1, 0);
				UV [3] = new Vector2 (1, 1);
			} else if (rotation == 1) {
				UV [0] = new Vector2 (0, 0);
				UV [1] = new Vector2 (1, 0);
				UV [2] = new Vector2 (0, 1);
				UV [3] = new Vector2 (1, 1);
			} else if (rotation == 2) {
				UV [0] = new Vector2 (0, 1);
				UV [1] = new Vector2 (0, 0);
				UV [2] = new Vector2 (1, 1);
				UV [3] = new Vector2 (1, 0);
			} else {
				UV [0] = new Vector2 (0, 1);
				UV [1] = new Vector2 (1, 1);
				UV [2] = new Vector2 (0, 0);
				UV [3] = new Vector2 (1, 0);
			}

			return new Mesh() { vertices = vertices, triangles = triangles, uv = UV };
		}

		/// <summary>
		/// Create a plane.
		/// </summary>
		/// <returns>The plane.</returns>
		/// <param name="u">U.</param>
		/// <param name="v">V.</param>
		/// <param name="xz">If set to true XZ.</param>
		public static Mesh CreatePlane(float u, float v, bool xz)
		{
			Vector3[] vertices = new Vector3[4];
			int[] triangles = new int[6 * 2];
			Vector2[] UV = new Vector2[4];

			// Vertices
			if (xz) {
				vertices [0] = new Vector3 (-u / 2, 0, -v / 2);
				vertices [1] = new Vector3 (-u / 2, 0, v / 2);
				vertices [2] = new Vector3 (u / 2, 0, -v / 2);
				vertices [3] = new Vector3 (u / 2, 0, v / 2);
			} else {
				vertices[0] = new Vector3(u / 2, -v / 2, 0);
				vertices[1] = new Vector3(u / 2, v / 2, 0);
				vertices[2] = new Vector3(-u / 2, -v / 2, 0);
				vertices[3] = new Vector3(-u / 2, v / 2, 0);
			}
			
			triangles[0] = 0;
			triangles[1] = 1;
			triangles[2] = 2;
			triangles[3] = 1;
			triangles[4] = 3;
			triangles[5] = 2;
			
			// UV
			UV[0] = new Vector3(0, 0);
			UV[1] = new Vector3(0, 1);
			UV[2] = new Vector3(1, 0);
			UV[3] = new Vector3(1, 1);

			return new Mesh() { vertices = vertices, triangles = triangles, uv = UV };
		}

		/// <summary>
		/// Create a plane mesh with vertex that can be dragged.
		/// </summary>
		/// <returns>The plane mesh.</returns>
		/// <param name="cellSize">Cell size.</param>
		/// <param name="w">Cells along x.</param>
		/// <param name="h">Cells along z.</param>
		public static Mesh CreateConvexPlaneMesh(Vector3 cellSize, int w, int h)
		{
			// Zero cells gives no mesh. Otherwise there are (w+1)*(h+1) vertices; for w = 2, h = 1
			// that is 6 vertices, 2 cells and 12 indices.
			if (w * h < 1)
				return null;
			int vertexCount = (w + 1) * (h + 1);
			int cellCount = w * h;
			Vector3[] vertices = new Vector3[vertexCount];
			int[] triangles = new int[cellCount * 6];
			Vector2[] UV = new Vector2[vertexCount];

			// vertices
			for (int i = 0; i < vertexCount; i++) {
				int x = i % (w + 1);
				int z = i / (w + 1 );
				// Vertex i sits at column i % (w+1) and row i / (w+1), and rows run toward -z.
				vertices[i] = new Vector3(x * cellSize.x, 0, z * -cellSize.z);
				UV[i] = new Vector2(x / (w + 1f), z / (h + 1f));
			}
			// triangles
			for (int i = 0; i < cellCount; i++) {
				// Index of the cell's top-left vertex. For w = 2, cell 1 gives 1, so its triangles
				// are 1-2-5 and 1-5-4.
				int topLeft = i % w + i / w * (w + 1);
				triangles[i * 6] = topLeft; triangles[i * 6 + 1] = topLeft + 1; triangles[i * 6 + 2] = topLeft + (w + 2);
				triangles[i * 6 + 3] = topLeft; triangles[i * 6 + 4] = topLeft + (w + 2); triangles[i * 6 + 5] = topLeft + (w + 1);
			}

			return new Mesh() { vertices = vertices, triangles = triangles, uv = UV };
		}
	}
}
