// Stand-in for the NGUI widget kit: UIPlaySound, which plays a clip when its object is clicked.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
		OnEnable,
		OnDisable,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;

	void OnClick()
	{
		if (trigger == Trigger.OnClick)
			Play();
	}

	public void Play()
	{
		if (enabled)
			NGUITools.PlaySound(audioClip, volume, pitch);
	}
}
