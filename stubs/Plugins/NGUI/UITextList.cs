// Stand-in for the NGUI widget kit: UITextList, a label that keeps the last lines added to it.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	// Most lines kept; the oldest go first.
	public int paragraphHistory = 100;

	List<string> _paragraphs = new List<string>();

	public void Add(string text)
	{
		_paragraphs.Add(text ?? string.Empty);
		while (_paragraphs.Count > paragraphHistory && _paragraphs.Count > 0)
			_paragraphs.RemoveAt(0);
		UpdateLabel();
	}

	public void Clear()
	{
		_paragraphs.Clear();
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (textLabel == null)
			textLabel = GetComponent<UILabel>();
		if (textLabel != null)
			textLabel.text = string.Join("\n", _paragraphs);
	}
}
