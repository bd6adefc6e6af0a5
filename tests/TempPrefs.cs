// A fresh PlayerPrefs file for one test, holding the given saved values.
using System.IO;
using UnityEngine;

static class TempPrefs
{
	public static string New(params (string key, int value)[] saved)
	{
		string file = Path.GetTempFileName();
		File.Delete(file);
		PlayerPrefs.FilePath = file;
		foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
		return file;
	}
}
