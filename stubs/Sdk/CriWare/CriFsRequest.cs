// Stand-in for CriWare File Majestic (CriFsRequest, CriFsBindRequest): an asynchronous file request
// that a coroutine can wait for. The stand-in's requests are done when they are made.
using System.Collections;
using UnityEngine;

public class CriFsRequest
{
    public bool isDone { get; protected set; }

    public string error { get; protected set; }

    public Coroutine WaitForDone(MonoBehaviour mb)
    {
        return mb.StartCoroutine(CheckDone());
    }

    IEnumerator CheckDone()
    {
        while (!isDone)
        {
            yield return null;
        }
    }
}

public class CriFsBindRequest : CriFsRequest
{
    public uint bindId { get; private set; }

    internal CriFsBindRequest(uint bindId)
    {
        this.bindId = bindId;
        isDone = true;
    }
}
