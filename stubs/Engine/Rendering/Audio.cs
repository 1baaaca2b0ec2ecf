// Stand-in for the Unity engine (UnityEngine.AudioClip, UnityEngine.AudioSource): plain headless version for this project.
// No sound is made: a playing source ends after its clip's length (at once without a clip); a looping one plays until stopped.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float endTime;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying
        {
            get
            {
                if (!playing)
                {
                    return false;
                }
                if (loop && clip != null)
                {
                    return true;
                }
                if (clip == null || Time.time >= endTime)
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            endTime = Time.time + (clip != null ? clip.length : 0f);
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
