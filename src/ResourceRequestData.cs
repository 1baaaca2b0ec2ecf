/*
 * Plain carrier for one entry of a batch load: the packed key, the file name and an optional
 * directory, which ResourceManager's list overloads pass to the single-item load.
 */
using UnityEngine;


public class ResourceRequestData
{
    public ResourceRequestData(){}
    public ResourceRequestData(ulong uKey, string fileName, string filePath = null)
    {
        this.m_uKey = uKey;
        this.m_strFileName = fileName;
        this.m_strFilePath = filePath;
    }
    public ulong m_uKey { get; set; }
    public string m_strFileName { get; set; }
    public string m_strFilePath { get; set; }
}
