/*
 * Holds one skill effect: effect and sound folder and name, timing, position, color, scale flag
 * and an _ignoreOtherEffect id list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignSkillEffect
{
	public enum EffectTimming
	{
		Attack,
		Resist,
		SkillUse,
		Time,
	}

	public enum Position
	{
		InGame,
		Screen,
		Screen_Self,
	}

	public int			_colorEffect;
	public string			_effectFolder;
	public string			_effectName;
	public EffectTimming			_effectTimming;
	public int			_id;
	public List<int>			_ignoreOtherEffect = new List<int>();
	public bool			_isScale;
	public Position			_position;
	public string			_soundFolder;
	public string			_soundName;
}
