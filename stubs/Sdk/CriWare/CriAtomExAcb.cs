// Stand-in for CriWare ADX2 (CriAtomExAcb): an added cue sheet. Every cue name is found in it and
// lasts as long as the stand-in plays a cue.
public class CriAtomExAcb
{
    readonly string acbPath;
    readonly string awbPath;

    internal CriAtomExAcb(string acbPath, string awbPath)
    {
        this.acbPath = acbPath;
        this.awbPath = awbPath;
    }

    public bool Exists(string cueName)
    {
        return !string.IsNullOrEmpty(cueName);
    }

    public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
    {
        info = new CriAtomEx.CueInfo();
        if (!Exists(cueName))
        {
            return false;
        }
        info.length = (long)(CriPlaybackClock.Length * 1000f);
        return true;
    }
}
