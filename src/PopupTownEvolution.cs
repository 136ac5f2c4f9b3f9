/*
 * Declares a popup type that adds nothing to what PopupBase provides.
 */
using UnityEngine;

public class PopupTownEvolution : PopupBase
{
	
}
