// Stand-in for CriWare ADX2 (CriAtomExPlayer): the player behind a CriAtomSource. Plain: it keeps its
// settings.
public class CriAtomExPlayer
{
    int voicePriority;

    public void SetVoicePriority(int priority)
    {
        voicePriority = priority;
    }
}
