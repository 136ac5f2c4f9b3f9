using UnityEngine;
using Spine.Unity;

/// <summary>
/// A character or monster drawn with Spine. The looping states (idle, run, victory, lose) come
/// first in Animation, so callers can test "below attack" to know a one-shot clip is not playing;
/// a one-shot clip (attack, skill) returns to idle when it completes, and death stays on its last
/// frame, or destroys the object if auto destroy is on.
/// </summary>
public class ObjectSpine : MonoBehaviour
{
	public enum Animation
	{
		idle = 0,
		run,
		victory,
		lose,
		attack,
		skill,
		death,
	}

	private SkeletonAnimation _skeletonAnimation;
	private Animation _curAnimation = Animation.idle;
	private string _featureAnimation = string.Empty;
	private UIWidget _target;
	private int _renderQValue = 0;
	private float _runTimeScale = 1f;
	private bool _isPoison = false;
	private bool _deathAutoDestroy = true;

	public void Init(string spineFolder, string spineData, Animation animation, UIWidget target)
	{
		_skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		if (_skeletonAnimation == null)
			_skeletonAnimation = gameObject.AddComponent<SkeletonAnimation>();

		_skeletonAnimation.skeletonDataAsset = ResManager.GetSkeletonDataAsset(spineFolder, spineData);
		_skeletonAnimation.Initialize(true);
		_skeletonAnimation.state.Complete += OnComplete;

		_target = target;
		UpdateRenderQueue();

		ChangeAnimation(animation, true);
	}

	public void SetRenderQValue(int value)
	{
		_renderQValue = value;
		UpdateRenderQueue();
	}

	private void UpdateRenderQueue()
	{
		if (_target == null)
			return;

		TargetRenderQChanger changer = gameObject.GetComponent<TargetRenderQChanger>();
		if (changer == null)
			changer = gameObject.AddComponent<TargetRenderQChanger>();
		changer.SetTarget(_target, _renderQValue);
	}

	/// <summary>
	/// Plays the animation; the same animation is not restarted unless isRestart is set.
	/// </summary>
	public void ChangeAnimation(Animation animation, bool isRestart)
	{
		if (_skeletonAnimation == null)
			return;

		if (isRestart == false && _curAnimation == animation && _skeletonAnimation.state.GetCurrent(0) != null)
			return;

		_curAnimation = animation;

		string name = animation.ToString();
		if (animation == Animation.skill && _featureAnimation.Length > 0)
			name = _featureAnimation;

		bool loop = animation < Animation.attack;
		_skeletonAnimation.state.SetAnimation(0, name, loop);
		_skeletonAnimation.timeScale = animation == Animation.run ? _runTimeScale : 1f;
	}

	public Animation GetCurrentAnimation()
	{
		return _curAnimation;
	}

	private void OnComplete(Spine.TrackEntry trackEntry)
	{
		if (_curAnimation == Animation.death)
		{
			if (_deathAutoDestroy)
				Destroy(gameObject);
			return;
		}

		if (_curAnimation >= Animation.attack)
			ChangeAnimation(Animation.idle, true);
	}

	/// <summary>Tints the skeleton for the given seconds, then restores its own color.</summary>
	public void ChangeColor(Color color, float time)
	{
		if (_skeletonAnimation == null)
			return;

		_skeletonAnimation.Skeleton.SetColor(color);
		CancelInvoke("RestoreColor");
		Invoke("RestoreColor", time);
	}

	private void RestoreColor()
	{
		if (_skeletonAnimation == null)
			return;

		_skeletonAnimation.Skeleton.SetColor(_isPoison ? Color.green : Color.white);
	}

	public void SetPoison(bool isPoison)
	{
		_isPoison = isPoison;
		RestoreColor();
	}

	/// <summary>Changes the skin (feature) of the skeleton, as a skill's transformation does.</summary>
	public void ChangeFeature(string feature)
	{
		if (_skeletonAnimation == null || string.IsNullOrEmpty(feature))
			return;

		_skeletonAnimation.Skeleton.SetSkin(feature);
	}

	/// <summary>Names the clip that the skill animation plays while the feature is changed.</summary>
	public void ChangeFeatureAnimation(string animation)
	{
		_featureAnimation = animation == null ? string.Empty : animation;
	}

	public void SetFlipX(bool flipX)
	{
		if (_skeletonAnimation == null)
			return;

		_skeletonAnimation.Skeleton.FlipX = flipX;
	}

	public void SetRun()
	{
		ChangeAnimation(Animation.run, false);
	}

	public void SetRunAnimationTimeScale(float timeScale)
	{
		_runTimeScale = timeScale;

		if (_skeletonAnimation != null && _curAnimation == Animation.run)
			_skeletonAnimation.timeScale = timeScale;
	}

	public void SetWin()
	{
		ChangeAnimation(Animation.victory, false);
	}

	public void SetLose()
	{
		ChangeAnimation(Animation.lose, false);
	}

	public void SetDeath(bool flipX)
	{
		SetFlipX(flipX);
		SetPoison(false);
		ChangeAnimation(Animation.death, true);
	}

	public void SetDeathAutoDestroy(bool isAutoDestroy)
	{
		_deathAutoDestroy = isAutoDestroy;
	}

	/// <summary>Sets the on-screen size of the skeleton (UI units per skeleton unit).</summary>
	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
