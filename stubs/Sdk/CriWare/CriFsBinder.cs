// Stand-in for CriWare File Majestic (CriFsBinder): a binder that CPK archives are bound to. Plain:
// nothing is opened.
using System;

public class CriFsBinder : IDisposable
{
    public CriFsBinder()
    {
    }

    public static void Unbind(uint bindId)
    {
    }

    public void Dispose()
    {
    }
}
