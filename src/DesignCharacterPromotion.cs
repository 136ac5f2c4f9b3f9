/*
 * Data-only record of a promotion step: a grade, type, index and price, six needed items as _item1
 * to _item6 with _itemCount1 to _itemCount6, and the plus value it adds to each stat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterPromotion
{
	public int			_grade;
	public int			_index;
	public int			_item1;
	public int			_item2;
	public int			_item3;
	public int			_item4;
	public int			_item5;
	public int			_item6;
	public int			_itemCount1;
	public int			_itemCount2;
	public int			_itemCount3;
	public int			_itemCount4;
	public int			_itemCount5;
	public int			_itemCount6;
	public int			_plusAttack;
	public int			_plusAttack_m;
	public int			_plusDefense;
	public int			_plusExcavate;
	public int			_plusHp;
	public int			_plusLucky;
	public int			_plusMobility;
	public int			_plusProduce;
	public int			_plusSearch;
	public int			_plusTransport;
	public int			_price;
	public int			_type;
}
