using UnityEngine;

/// <summary>Marks a popup that is only an effect (PopupManager treats such popups apart).</summary>
public class IsEffectPopup : MonoBehaviour
{
}
