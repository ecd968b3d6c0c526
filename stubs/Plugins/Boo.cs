// Stands in for the Boo.Lang.Runtime namespace that the UnityScript-converted scripts import; nothing from it is used.
namespace Boo.Lang.Runtime
{
	// A namespace exists for another assembly only when a type is declared in it.
	internal static class Placeholder
	{
	}
}
