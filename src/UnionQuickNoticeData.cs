/*
 * Serializable pair of two ints: a notice type and a union id.
 */
using System;

[Serializable]
public class UnionQuickNoticeData
{
	public int _type;
	public int _unionId;
}
