// Stand-in for the Unity engine's ParticleSystem: emits nothing; keeps its emission switch.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; }

		public ParticleSystem()
		{
			enableEmission = true;
		}
	}
}
