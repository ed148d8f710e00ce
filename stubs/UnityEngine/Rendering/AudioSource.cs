// Stand-in for the Unity engine's AudioSource: plays nothing; keeps whether it is playing and the last one-shot clip.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }

		// Host API: the clip last given to PlayOneShot (null before any).
		public AudioClip LastOneShot { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
			LastOneShot = clip;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
