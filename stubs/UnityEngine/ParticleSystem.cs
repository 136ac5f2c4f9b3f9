// Stand-in for the Unity engine: ParticleSystem; it draws nothing and keeps its play state.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private bool _playing;

		public bool isPlaying
		{
			get { return _playing; }
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Affected(withChildren))
				ps._playing = true;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Affected(withChildren))
				ps._playing = false;
		}

		private ParticleSystem[] Affected(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
