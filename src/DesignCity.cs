/*
 * Data-only record of a city: ids for the city, lord, registration and trade, city and nation
 * sprite fields, and a popup prefab name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCity
{
	public string			_atlas;
	public int			_cityId;
	public string			_folder;
	public string			_image;
	public int			_lordId;
	public string			_nationAtlas;
	public string			_nationFolder;
	public string			_nationImage;
	public string			_popupbackPrefab;
	public int			_registrationId;
	public int			_tradeId;
}
