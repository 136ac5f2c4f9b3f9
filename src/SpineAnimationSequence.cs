using UnityEngine;
using Spine.Unity;

/// <summary>
/// Plays one animation of the Spine skeleton on its object once and calls back with the object when
/// it completes.
/// </summary>
public class SpineAnimationSequence : MonoBehaviour
{
	private AnimationSequence.AnimationSequenceDelegate _callback = null;
	private SkeletonAnimation _skeletonAnimation = null;

	public void Play(string animationName, AnimationSequence.AnimationSequenceDelegate callback)
	{
		_callback = callback;

		_skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		_skeletonAnimation.state.Complete -= OnComplete;
		_skeletonAnimation.state.Complete += OnComplete;
		_skeletonAnimation.state.SetAnimation(0, animationName, false);
	}

	private void OnComplete(Spine.TrackEntry trackEntry)
	{
		_skeletonAnimation.state.Complete -= OnComplete;

		if (_callback != null)
			_callback(gameObject);
	}
}
