// Stand-in for the UnityEngine.Networking namespace (Unity engine): the scripts only import it (`using
// UnityEngine.Networking;`) and call none of its types, so this placeholder just makes the namespace exist.
namespace UnityEngine.Networking
{
	static class NetworkingPlaceholder
	{
	}
}
