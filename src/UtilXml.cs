/*
 * Reads XML attribute values as trimmed text or as numbers parsed with the invariant culture.
 * Every reader goes through one helper that returns null for a missing node, attribute list or
 * attribute, so those cases read as an empty string or zero instead of throwing.
 */
using System.Globalization;
using System.Xml;

public static class UtilXml
{
	/// <summary>
	/// The attribute's text, or null when the node lacks it.
	/// </summary>
	private static string GetAttrText(XmlNode node, string name)
	{
		if (null == node || null == node.Attributes)
		{
			return null;
		}
		XmlAttribute attr = node.Attributes[name];
		if (null == attr)
		{
			return null;
		}
		return attr.Value.Trim();
	}

	public static string GetAttrVal_S(XmlNode node, string name)
	{
		string text = GetAttrText(node, name);
		return null == text ? string.Empty : text;
	}

	public static int GetAttrVal_I(XmlNode node, string name)
	{
		int value;
		GetAttrVal_I(node, name, out value);
		return value;
	}

	/// <summary>
	/// False when the attribute is missing, empty or not a number; value is 0 then.
	/// </summary>
	public static bool GetAttrVal_I(XmlNode node, string name, out int value)
	{
		// A null text makes TryParse fail and leave 0, so a caller can tell a missing attribute
		// from a real 0.
		return int.TryParse(GetAttrText(node, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}

	public static long GetAttrVal_L(XmlNode node, string name)
	{
		long value;
		long.TryParse(GetAttrText(node, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static float GetAttrVal_F(XmlNode node, string name)
	{
		float value;
		// Float style with the invariant culture reads "1.5" as 1.5, while "1,5" fails and gives
		// 0.
		float.TryParse(GetAttrText(node, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static double GetAttrVal_D(XmlNode node, string name)
	{
		double value;
		double.TryParse(GetAttrText(node, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}
}
