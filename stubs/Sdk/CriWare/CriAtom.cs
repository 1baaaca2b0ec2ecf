// Stand-in for CriWare ADX2 (CriAtom): the sound library's component and its table of cue sheets.
// A cue sheet that is added is known by name until it is removed; no file is read.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
    static readonly Dictionary<string, CriAtomExAcb> cueSheets = new Dictionary<string, CriAtomExAcb>();

    public static void AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
    {
        cueSheets[name ?? string.Empty] = new CriAtomExAcb(acbFile, awbFile);
    }

    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        CriAtomExAcb acb;
        cueSheets.TryGetValue(cueSheetName ?? string.Empty, out acb);
        return acb;
    }

    public static void RemoveCueSheet(string name)
    {
        cueSheets.Remove(name ?? string.Empty);
    }
}
