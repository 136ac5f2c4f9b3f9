/*
 * Carries a PVP rank and its rank points as serializable data.
 */
using System;

[Serializable]
public class PvpInfo
{
	public int _rank;
	public int _rankPoint;
}
