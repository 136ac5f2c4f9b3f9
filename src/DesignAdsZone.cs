/*
 * Data-only record of an ads zone, with no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignAdsZone
{
	public string			_adsName;
	public string			_name;
	public int			_number;
	public string			_platform;
	public int			_type;
}
