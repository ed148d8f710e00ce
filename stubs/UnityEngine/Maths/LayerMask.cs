// Stand-in for the Unity engine's LayerMask: a bit per layer (1 << layer).
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value { get; set; }

		public static implicit operator int(LayerMask mask) { return mask.value; }

		// Lets the start assign a scene's mask: controller.layerMask = (1 << 26) | (1 << 8).
		public static implicit operator LayerMask(int bits) { LayerMask m = new LayerMask(); m.value = bits; return m; }
	}
}
