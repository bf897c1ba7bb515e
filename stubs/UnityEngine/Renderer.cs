// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity 4): what it draws with and whether it
// draws; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_materials = new Material[1];

		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;

		public Material material
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
					m_materials = new Material[1];
				m_materials[0] = value;
			}
		}

		/// A copy of the array each way, as Unity hands it.
		public Material[] materials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
