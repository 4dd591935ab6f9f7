/*
 * Static helpers for shuffling a list in place and loading text assets from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
	public static void Shuffle<T>(this IList<T> list)
	{
		int num = list.Count;
		while (num > 1)
		{
			num--;
			// num + 1 is needed because Random.Range's integer maximum is exclusive, and it lets
			// an item stay in place.
			int index = Random.Range(0, num + 1);
			T value = list[index];
			list[index] = list[num];
			list[num] = value;
		}
	}

	public static string LoadConfig(string assetFile)
	{
		if (assetFile.EndsWith(".xml"))
		{
			// Resources paths omit extensions, and a missing asset returns null.
			assetFile = assetFile.Replace(".xml", "");
		}
		TextAsset textAsset = (TextAsset)Resources.Load(assetFile, typeof(TextAsset));
		if (textAsset == null)
		{
			return null;
		}
		return textAsset.text;
	}

	public static string getDataPath()
	{
		return Application.persistentDataPath;
	}
}
