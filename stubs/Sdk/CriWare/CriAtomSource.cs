// Stand-in for CriWare ADX2 (CriAtomSource): a sound source component. Play makes it Playing; a cue
// that does not loop reaches PlayEnd by itself after a short time of the engine's virtual clock, a
// looping one plays until Stop. Nothing is heard.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status
    {
        Stop,
        Playing,
        PlayEnd
    }

    readonly CriPlaybackClock clock = new CriPlaybackClock();
    CriAtomExPlayer atomPlayer;
    string cueName;

    public string cueSheet;
    public float volume = 1.0f;
    public float pitch = 0.0f;

    public bool loop
    {
        get { return clock.Loop; }
        set { clock.Loop = value; }
    }

    public CriAtomExPlayer player
    {
        get
        {
            if (atomPlayer == null)
            {
                atomPlayer = new CriAtomExPlayer();
            }
            return atomPlayer;
        }
    }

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

    public void Play(string cueName)
    {
        this.cueName = cueName;
        clock.Start();
    }

    public void Stop()
    {
        clock.Stop();
    }

    public void Pause(bool sw)
    {
        clock.Pause(sw);
    }

    public bool IsPaused()
    {
        return clock.IsPaused;
    }
}
