/*
 * Holds one ranking row: byte rank, name, points, reset values, float win and lose values and a
 * gold play price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignRankingMode
{
	public int			_goldPlayPrice;
	public float			_loseValue;
	public int			_matchingLevel;
	public byte			_rank;
	public int			_rankAccumulatePoint;
	public int			_rankName;
	public int			_rankNoPlayerResetPoint;
	public int			_rankNoPlayGameCount;
	public int			_rankResetPoint;
	public float			_winValue;
}
