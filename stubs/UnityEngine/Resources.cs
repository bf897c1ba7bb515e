// Stand-in for UnityEngine.Resources and TextAsset (Unity 4): assets the host registered, else a
// text file <path>.json or <path>.txt in a Resources folder under Application.dataPath.
using System;

namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			return Host.FindResource(path, systemTypeInstance);
		}

		public static Object Load(string path)
		{
			return Host.FindResource(path, typeof(Object));
		}

		/// Nothing is held that could be unloaded: the operation is finished at once.
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_isDone = true;
			return op;
		}
	}

	public class TextAsset : Object
	{
		readonly string m_text;

		internal TextAsset(string name, string text)
		{
			this.name = name;
			m_text = text;
		}

		public string text { get { return m_text; } }
	}
}
