using UnityEngine;
using Spine.Unity;

/// <summary>
/// Plays the sound effects that the Spine animation on its object asks for: an event named "sound"
/// plays the clip its string names (folder/name under the sound folder).
/// </summary>
public class SpineSoundAttach : MonoBehaviour
{
	private void Start()
	{
		SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		if (skeletonAnimation != null)
			skeletonAnimation.state.Event += OnEvent;
	}

	private void OnEvent(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if (e.Data.Name.Equals("sound") == false || string.IsNullOrEmpty(e.String))
			return;

		int slash = e.String.LastIndexOf('/');
		if (slash < 0)
			SoundManager.Instance.PlayBattleSE("SE", e.String);
		else
			SoundManager.Instance.PlayBattleSE(e.String.Substring(0, slash), e.String.Substring(slash + 1));
	}
}
