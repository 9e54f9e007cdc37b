// Replaces NGUI: UITextList, a scrolling log of lines shown on the label of its node.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	/// <summary>Lines kept; the oldest go first.</summary>
	const int paragraphHistory = 100;

	protected List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text ?? "");
		while (mParagraphs.Count > paragraphHistory && mParagraphs.Count > 0) mParagraphs.RemoveAt(0);
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = string.Join("\n", mParagraphs);
	}
}
