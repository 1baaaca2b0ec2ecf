// Stand-in for CriWare Sofdec2 (CriMana.Player): the movie player. Start makes it Playing; a movie
// that does not loop reaches PlayEnd by itself after a short time of the engine's virtual clock.
namespace CriMana
{
    public class Player
    {
        public enum Status
        {
            Stop,
            Playing,
            PlayEnd,
            Error
        }

        public enum SetMode
        {
            New
        }

        readonly CriPlaybackClock clock = new CriPlaybackClock();
        string moviePath;
        float volume = 1.0f;

        public Status status
        {
            get
            {
                if (!clock.IsPlaying)
                {
                    return Status.Stop;
                }
                return clock.IsEnded ? Status.PlayEnd : Status.Playing;
            }
        }

        public void SetFile(CriFsBinder binder, string moviePath, SetMode setMode = SetMode.New)
        {
            this.moviePath = moviePath;
        }

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }

        public void Loop(bool sw)
        {
            clock.Loop = sw;
        }

        public bool IsPaused()
        {
            return clock.IsPaused;
        }

        internal void Start()
        {
            clock.Start();
        }

        internal void Stop()
        {
            clock.Stop();
        }

        internal void Pause(bool sw)
        {
            clock.Pause(sw);
        }
    }
}
