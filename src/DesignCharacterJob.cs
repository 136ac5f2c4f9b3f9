using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterJob
{
	// Job types of characterJob.xml "type": 1 battle, 2 search, 3 management.
	public enum JobType
	{
		Resident = 2,
		Normal = 3,
	}

	/// <summary>
	/// The same job types as int constants, compared with _type directly.
	/// </summary>
	public static class Type
	{
		public const int Attak = 1;
		public const int Support = 2;
		public const int Management = 3;
	}

	public enum eType
	{
		Attack = 1,
		Search = 2,
		Deploy = 3,
		WAR = 1,
		THIEVES = 2,
		LABOUR = 3,
	}

	public string			_atlas;
	public string			_folder;
	public string			_image;
	public int			_index;
	public int			_jobGrade;
	public int			_name;
	public int			_type;
}
