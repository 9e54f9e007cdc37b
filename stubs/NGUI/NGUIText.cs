// Replaces NGUI: NGUIText, the text layout that labels share (fixed glyph widths, no font).
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	/// <summary>Settings of the label that called UpdateNGUIText last.</summary>
	internal static int fontSize = 16;
	internal static float rectWidth = 1000000f;

	/// <summary>Wide (CJK) glyphs take the full font size, others half of it.</summary>
	static float GetGlyphWidth(char ch) { return ch >= 0x2E80 ? fontSize : Mathf.Round(fontSize * 0.5f); }

	/// <summary>
	/// Two corners per character, from the label's top-left: (left, bottom) then (right, top).
	/// Lines break at new-lines and where a character would pass the label's width.
	/// </summary>
	public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		float x = 0f;
		int line = 0;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			float w = ch == '\n' ? 0f : GetGlyphWidth(ch);
			if (ch != '\n' && x > 0f && x + w > rectWidth) { x = 0f; ++line; }
			verts.Add(new Vector3(x, -(line + 1) * fontSize));
			verts.Add(new Vector3(x + w, -line * fontSize));
			indices.Add(i);
			if (ch == '\n') { x = 0f; ++line; }
			else x += w;
		}
	}
}
