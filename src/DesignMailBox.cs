/*
 * Holds one mailbox row: type, addresser, description, time and image strings, with no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignMailBox
{
	public int			_addresser;
	public string			_atlas;
	public int			_description;
	public string			_folder;
	public string			_image;
	public int			_time;
	public int			_type;
}
