// Stand-in for Easy Save 2 (ES2): a file store. An identifier is "path?tag=name[&savelocation=...]";
// the file at path (under Application.persistentDataPath when relative) is a JSON object holding
// one value or list per tag. The save location is ignored.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES2
{
	public static void Save<T>(T param, string identifier)
	{
		Write(identifier, JsonSerializer.SerializeToNode(param));
	}

	public static void Save<T>(List<T> param, string identifier)
	{
		Write(identifier, JsonSerializer.SerializeToNode(param));
	}

	public static T Load<T>(string identifier)
	{
		return Read(identifier).Deserialize<T>();
	}

	public static List<T> LoadList<T>(string identifier)
	{
		return Read(identifier).Deserialize<List<T>>();
	}

	public static bool Exists(string identifier)
	{
		string path, tag;
		Parse(identifier, out path, out tag);
		if (!File.Exists(path))
			return false;
		return tag == null || ReadFile(path).ContainsKey(tag);
	}

	public static void Delete(string identifier)
	{
		string path, tag;
		Parse(identifier, out path, out tag);
		if (File.Exists(path))
			File.Delete(path);
	}

	static void Parse(string identifier, out string path, out string tag)
	{
		tag = null;
		int q = identifier.IndexOf('?');
		path = Path.Combine(Application.persistentDataPath, q < 0 ? identifier : identifier.Substring(0, q));
		if (q < 0)
			return;
		foreach (string pair in identifier.Substring(q + 1).Split('&'))
			if (pair.StartsWith("tag="))
				tag = pair.Substring(4);
	}

	static JsonObject ReadFile(string path)
	{
		return JsonNode.Parse(File.ReadAllText(path)).AsObject();
	}

	// A path saved without a tag keeps its value under the empty tag.
	static void Write(string identifier, JsonNode value)
	{
		string path, tag;
		Parse(identifier, out path, out tag);
		JsonObject file = File.Exists(path) ? ReadFile(path) : new JsonObject();
		file[tag ?? ""] = value;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, file.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
	}

	static JsonNode Read(string identifier)
	{
		string path, tag;
		Parse(identifier, out path, out tag);
		if (!File.Exists(path))
			throw new FileNotFoundException("ES2: no file " + path, path);
		JsonNode value;
		if (!ReadFile(path).TryGetPropertyValue(tag ?? "", out value))
			throw new KeyNotFoundException("ES2: no tag '" + tag + "' in " + path);
		return value;
	}
}
