using UnityEngine;

/// <summary>
/// Makes the [url=type,idx] links of the label on its object clickable: a click hands the link of
/// the label (the first one, if there are several) to _callback. The types are the link kinds of
/// urlType.
/// </summary>
public class TextLink : MonoBehaviour
{
	public enum urlType
	{
		TOWN = 0,
		WORLD = 1,
		DUNGEON = 2,
		FACILITY = 5,
		DUNGEON_CLOSE = 6,
		PVP = 7,
		ESSENCE = 8,
		SHOP = 10,
		DIMENSION_TOWER = 11,
		DIMENSION_CUBE = 12,
		CAMP = 13,
	}

	public delegate void callBack(string url);

	public callBack _callback = null;

	private void OnClick()
	{
		if (_callback == null)
			return;

		UILabel label = gameObject.GetComponent<UILabel>();
		if (label == null || label.text == null)
			return;

		const string open = "[url=";
		int start = label.text.IndexOf(open);
		if (start < 0)
			return;

		start += open.Length;
		int end = label.text.IndexOf(']', start);
		if (end < 0)
			return;

		_callback(label.text.Substring(start, end - start));
	}
}
