/*
 * Holds one party row: five int monster slots, a party id, an id and a seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMonsterParty
{
	public int			_id;
	public int			_monster1;
	public int			_monster2;
	public int			_monster3;
	public int			_monster4;
	public int			_monster5;
	public int			_partyId;
	public int			_seed;
}
