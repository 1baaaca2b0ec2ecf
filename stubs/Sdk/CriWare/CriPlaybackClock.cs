// Part of the CriWare stand-in (ADX2 and Sofdec2): the virtual playback of one sound or movie.
// Nothing is decoded; a play lasts a fixed time of the engine's virtual clock (UnityEngine.Time.time),
// pauses stop that clock, and a looping play runs until it is stopped.
using UnityEngine;

internal sealed class CriPlaybackClock
{
    /// <summary>How long every cue and movie lasts, in seconds.</summary>
    public const float Length = 1.0f;

    bool playing;
    bool paused;
    bool loop;
    float startTime;
    float pausedAt;

    public bool IsPlaying
    {
        get { return playing; }
    }

    public bool IsPaused
    {
        get { return paused; }
    }

    /// <summary>True once a started, non-looping play has run its length.</summary>
    public bool IsEnded
    {
        get { return playing && !loop && Played() >= Length; }
    }

    public bool Loop
    {
        get { return loop; }
        set
        {
            if (playing && loop && !value)
            {
                // A loop that is switched off plays to the end of its current round.
                float played = Played();
                float rounds = Mathf.Max(1f, Mathf.Ceil(played / Length));
                startTime += (rounds - 1f) * Length;
            }
            loop = value;
        }
    }

    public void Start()
    {
        playing = true;
        paused = false;
        startTime = Time.time;
    }

    public void Stop()
    {
        playing = false;
        paused = false;
    }

    public void Pause(bool sw)
    {
        if (sw && !paused)
        {
            pausedAt = Time.time;
        }
        else if (!sw && paused)
        {
            startTime += Time.time - pausedAt;
        }
        paused = sw;
    }

    float Played()
    {
        return (paused ? pausedAt : Time.time) - startTime;
    }
}
