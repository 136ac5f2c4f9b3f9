using System;

/// <summary>
/// A character offered in a slot of the pub.
/// </summary>
[Serializable]
public class PubCharacter
{
	public byte _slot;
	public int _id;
	public int _grade;
}
