// Stand-in for UnityEngine's AudioSource and AudioClip (Unity 4 API): no sound, a record of what was played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		// Playing from Play until Stop: no clip ever runs out here.
		public bool isPlaying { get; private set; }

		// As Unity, a source without a clip plays nothing.
		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
