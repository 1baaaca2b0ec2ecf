// Stand-in for CriWare ADX2 (CriAtomEx): the sound library's global settings (the ACF file) and the
// cue information it reports.
public static class CriAtomEx
{
    public struct CueInfo
    {
        /// <summary>Length of the cue in milliseconds.</summary>
        public long length;
    }

    public static void RegisterAcf(CriFsBinder binder, string acfPath)
    {
    }

    public static void UnregisterAcf()
    {
    }
}
