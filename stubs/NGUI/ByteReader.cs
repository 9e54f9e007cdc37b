// Replaces NGUI: ByteReader, reads the lines of a text asset.
using System.Collections.Generic;
using UnityEngine;

public class ByteReader
{
	string[] mLines;
	int mLine = 0;

	public ByteReader(TextAsset asset)
	{
		string text = asset != null ? asset.text : null;
		mLines = text == null ? new string[0] : text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	/// <summary>
	/// The "key = value" lines from here to the end; lines without '=' or starting with "//"
	/// are skipped. With trim, keys and values lose surrounding blanks.
	/// </summary>
	public Dictionary<string, string> ReadDictionary(bool trim)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		for (; mLine < mLines.Length; ++mLine)
		{
			string line = mLines[mLine];
			if (line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq);
			string val = line.Substring(eq + 1);
			if (trim) { key = key.Trim(); val = val.Trim(); }
			if (key.Length == 0) continue;
			dict[key] = val;
		}
		return dict;
	}
}
