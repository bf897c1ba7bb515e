// Stand-in for the Google Play OBB downloader plug-in (Android expansion files). It answers as this
// machine is, not Android, unless the host sets ExpansionFolder; then it answers as a device whose
// expansion storage is that folder (not available when the folder does not exist), with the main
// and patch OBBs being the files main.*.obb and patch.*.obb there. FetchOBB starts nothing.
using System;
using System.IO;

public class GooglePlayDownloader
{
	/// The host's setting: the device's expansion-file folder; null means not Android.
	public static string ExpansionFolder;

	/// How many times FetchOBB was called, for tests.
	internal static int s_fetchCalls;

	public static bool RunningOnAndroid()
	{
		return ExpansionFolder != null;
	}

	public static string GetExpansionFilePath()
	{
		return RunningOnAndroid() && Directory.Exists(ExpansionFolder) ? ExpansionFolder : null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Find(expansionFilePath, "main.*.obb");
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return Find(expansionFilePath, "patch.*.obb");
	}

	public static void FetchOBB()
	{
		s_fetchCalls++;
	}

	static string Find(string folder, string pattern)
	{
		if (folder == null || !Directory.Exists(folder))
			return null;
		string[] files = Directory.GetFiles(folder, pattern);
		Array.Sort(files, StringComparer.Ordinal);
		return files.Length > 0 ? files[0] : null;
	}
}
