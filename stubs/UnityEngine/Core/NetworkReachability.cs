// Stand-in for the Unity engine's NetworkReachability: whether the device has a network (the host sets it).
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
