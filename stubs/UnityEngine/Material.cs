// Stand-in for UnityEngine.Material, Texture and Texture2D (Unity 4): a material's colour, main
// texture and texture offsets by property name ("_MainTex" is mainTextureOffset). Instantiate
// copies a material with its offsets.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			m_offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			return m_offsets.TryGetValue(propertyName, out offset) ? offset : new Vector2(0f, 0f);
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_offsets = new Dictionary<string, Vector2>(m_offsets);
			return copy;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
}
