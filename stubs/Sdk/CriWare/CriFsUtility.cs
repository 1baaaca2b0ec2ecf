// Stand-in for CriWare File Majestic (CriFsUtility): binding a CPK archive, done at once.
public static class CriFsUtility
{
    static uint lastBindId;

    public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
    {
        lastBindId++;
        return new CriFsBindRequest(lastBindId);
    }
}
