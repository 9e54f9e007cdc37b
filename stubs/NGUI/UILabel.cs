// Replaces NGUI: UILabel, a text widget; keeps its text and style and lays out characters on request.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	protected string mText = "";
	protected int mFontSize = 16;
	protected Effect mEffectStyle = Effect.None;
	protected NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	protected bool mApplyGradient = false;
	protected Color mGradientTop = Color.white;
	protected Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
	public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }
	public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
	public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }

	/// <summary>Hands this label's settings to NGUIText for the layout calls that follow.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = mWidth;
	}

	static readonly Regex mMarkup = new Regex(@"\[url=([^\]]*)\]|\[/url\]|\[[0-9a-fA-F]{6}\]|\[-\]|\[/?[bisuc]\]");

	/// <summary>Takes the size of its printed text: the longest line by the number of lines.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UpdateNGUIText();
		NGUIText.rectWidth = float.MaxValue;
		BetterList<Vector3> verts = new BetterList<Vector3>();
		BetterList<int> indices = new BetterList<int>();
		NGUIText.PrintExactCharacterPositions(mMarkup.Replace(mText, ""), verts, indices);
		float w = 0f, h = mFontSize;
		for (int i = 0; i < verts.size; i += 2)
		{
			w = Mathf.Max(w, verts[i + 1].x);
			h = Mathf.Max(h, -verts[i].y);
		}
		width = Mathf.CeilToInt(w);
		height = Mathf.CeilToInt(h);
	}

	/// <summary>The url of the [url=...] span under a world position, or null.</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		// Visible text, with the url that covers each visible character.
		StringBuilder visible = new StringBuilder();
		List<string> urls = new List<string>();
		string url = null;
		int last = 0;
		foreach (Match m in mMarkup.Matches(mText))
		{
			for (int i = last; i < m.Index; ++i) { visible.Append(mText[i]); urls.Add(url); }
			last = m.Index + m.Length;
			if (m.Groups[1].Success) url = m.Groups[1].Value;
			else if (m.Value == "[/url]") url = null;
		}
		for (int i = last; i < mText.Length; ++i) { visible.Append(mText[i]); urls.Add(url); }

		Vector3 local = transform.InverseTransformPoint(worldPos);
		Vector2 po = pivotOffset;
		float px = local.x + po.x * mWidth;
		float py = local.y - (1f - po.y) * mHeight;
		UpdateNGUIText();
		BetterList<Vector3> verts = new BetterList<Vector3>();
		BetterList<int> indices = new BetterList<int>();
		NGUIText.PrintExactCharacterPositions(visible.ToString(), verts, indices);
		for (int i = 0; i < indices.size; ++i)
		{
			Vector3 a = verts[i * 2], b = verts[i * 2 + 1];
			if (px >= a.x && px <= b.x && py >= a.y && py <= b.y) return urls[indices[i]];
		}
		return null;
	}
}
