// Stand-in for the Unity engine: physics (placeholder until the geometry lands).
namespace UnityEngine
{
	public static class Physics
	{
		internal static void EngineStep() { }
	}
}
