/*
 * Holds one in-app product: market type, config name, product value and price strings in JPY, KRW
 * and USD.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignShopIAP
{
	public enum eMarketType
	{
		Apple,
		Google,
		OneStore,
	}

	public string			_configName;
	public int			_id;
	public string			_JPY;
	public string			_KRW;
	public string			_productValue;
	public eMarketType			_type;
	public string			_USD;
}
