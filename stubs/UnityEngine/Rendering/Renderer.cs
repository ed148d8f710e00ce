// Stand-in for the Unity engine's Renderer: draws nothing; keeps enabled and its material (a blank one until set).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material currentMaterial;

		public bool enabled { get; set; }

		public Renderer()
		{
			enabled = true;
		}

		public Material material
		{
			get
			{
				if (currentMaterial == null)
				{
					currentMaterial = new Material();
					currentMaterial.name = "Default-Material";
				}
				return currentMaterial;
			}
			set { currentMaterial = value; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { currentMaterial = value; }
		}
	}
}
