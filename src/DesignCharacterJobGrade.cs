/*
 * Data-only record that pairs a character grade with a job grade and names the background, frame
 * and image sprites for it, each given as a folder, an atlas and a sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignCharacterJobGrade
{
	public int			_characterGrade;
	public int			_jobGrade;
	public string			_jobGradeBackground;
	public string			_jobGradeBackgroundAtlas;
	public string			_jobGradeBackgroundFolder;
	public string			_jobGradeFrame;
	public string			_jobGradeFrameAtlas;
	public string			_jobGradeFrameFolder;
	public string			_jobGradeImage;
	public string			_jobGradeImageAtlas;
	public string			_jobGradeImageFolder;
	public int			_name;
}
