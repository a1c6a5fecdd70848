// Stand-in for Unity's engine (see README): AudioSource, keeps what it was told to play (no sound here).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        internal bool m_Playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { m_Playing = clip != null; }
        public void Stop() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}
