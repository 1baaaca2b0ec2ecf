/**
 * @file  ResourceObj.cs
 * @brief ResourceManagerで扱うResource(キャッシュ)データのクラス
 *        ひとまず、リソースとアセットバンドルのみ
 */
using UnityEngine;


/**
 * クラス定義
 */
public class ResourceObj
{

    // フラグのシフト量
    public const int SHIFT_FILE_TYPE        = 0; 
    /// <summary>
    /// Together with the masks in GetParseValue, these give the key layout: file type in bits 0–3,
    /// resource type 4–7, resource ID 8–39, sub group 40–55, group 56–63.
    /// </summary>
    public const int SHIFT_RESOURCE_TYPE    = 4;
    public const int SHIFT_RESOURCE_ID      = 8;
    public const int SHIFT_SUB_GROUP_ID     = 40;
    public const int SHIFT_GROUP_ID         = 56;

    public ResourceObj( ulong uFlg, string fileName )
    {
        m_uFlg = uFlg;
        m_FileName = fileName;
    }
    /// <summary>
    /// ResourceManager.Release also uses this packed key to find the cache entry.
    /// </summary>
    public ulong m_uFlg { get; private set; }

    /// <summary>
    /// ダウンロード不要なリソース（GrimM等）で識別するために使う
    /// </summary>
    public string m_FileName { get; private set; }

    public uint GetFileType()
    {
        return GetParseValue( m_uFlg, SHIFT_FILE_TYPE );
    }
    public uint GetResourceType()
    {
        return GetParseValue( m_uFlg, SHIFT_RESOURCE_TYPE );
    }
    public uint GetResourceID()
    {
        return GetParseValue( m_uFlg, SHIFT_RESOURCE_ID );
    }
    public uint GetSubGroupID()
    {
        return GetParseValue( m_uFlg, SHIFT_SUB_GROUP_ID );
    }
    public uint GetGroupID()
    {
        return GetParseValue( m_uFlg, SHIFT_GROUP_ID );
    }

    /// <summary>
    /// Shifts then masks: 32 bits for the ID, 16 for the sub group, 8 for the group, and 4 for any
    /// other shift. For example, with a key built from group 1, sub group 2, ID 3, resource type 2
    /// and file type 1 (0x0100020000000321), shift 4 gives 0x32 &amp; 0xF = 2.
    /// </summary>
    public static uint GetParseValue( ulong uKey, int nShift )
    {
        uint shiftAnd = 0x0000000F;

        switch( nShift )
        {
            case SHIFT_RESOURCE_ID:     shiftAnd = 0xFFFFFFFF;          break;
            case SHIFT_SUB_GROUP_ID:    shiftAnd = 0x0000FFFF;          break;
            case SHIFT_GROUP_ID:        shiftAnd = 0x000000FF;          break;
            default:                                                    break;
        }

        return (uint)((uKey >> nShift) & shiftAnd );
    }

    /// <summary>
    /// Inputs are not masked, so each value must fit its field. A file type of 16, for example,
    /// would spill into the resource-type bits.
    /// </summary>
    public static ulong MakeResourceFlg( uint uGourpId, uint uSubGourpId, uint uResourceId, uint uResourceType, uint uFileType )
    {
        return ( (ulong)uGourpId << SHIFT_GROUP_ID | (ulong)uSubGourpId << SHIFT_SUB_GROUP_ID | (ulong)uResourceId << SHIFT_RESOURCE_ID | (ulong)uResourceType << SHIFT_RESOURCE_TYPE | (ulong)uFileType << SHIFT_FILE_TYPE );

    }

    /// <summary>
    /// The base class holds nothing, so a plain ResourceObj always reports IsError.
    /// </summary>
    public virtual object GetRes( int nIdx = 0 )
    {
        return null;
    }

    public AssetBundle GetAssetBundle( int nIdx = 0 )
    {
        return GetRes(nIdx) as AssetBundle;
    }
    public virtual int GetResCount() { return 0; }
    public bool IsError() { return GetResCount() == 0; }

    /// <summary>
    /// The asset is unloaded only when the manager reports that the last reference has gone.
    /// </summary>
    public void Release()
    {
        if( ResourceManager.Release( this ) ){ OnRelease(); }
    }
    public void ReleaseForce()
	{
        if( ResourceManager.Release( this, true ) ){ OnRelease(); }
    }
    /// <summary>
    /// Empty objects are skipped. AssetBundle.Unload(true) also destroys the assets loaded from the
    /// bundle. Texture2D and Sprite payloads are destroyed with Object.Destroy.
    /// </summary>
    protected virtual void OnRelease()
    {
        if( IsError() ){ return; }
        switch( (eResType)GetResourceType() )
        {
            case eResType.AssetBundle:
                {
                    var bundle = GetRes(0) as AssetBundle;
                    if (bundle != null)
                    {
                        bundle.Unload(true);
                        bundle = null;
                    }
                }
                break;

            case eResType.Texture2D:
                {
                    var tex2d = GetRes(0) as Texture2D;
                    if( tex2d )
                    {
                        Object.Destroy( tex2d );
                        tex2d = null;
                    }
                }
                break;
            case eResType.Sprite:
                {
                    var sprite = GetRes(0) as Sprite;
                    if ( sprite )
                    {
                        Object.Destroy(sprite);
                        sprite = null;
                    }
                }
                break;
        }
    }
}

/**
 * リソースが単数格納するクラス
 * リソースフォルダにあるImageなど
 */
public class ResourceOne : ResourceObj
{
    private object m_Res;
    public ResourceOne( ulong uKey, string fileName, object res ) : base( uKey, fileName )
    {
        m_Res = res;
    }

    /// <summary>
    /// The index is ignored, because there is only one payload.
    /// </summary>
    public override object GetRes( int nIdx = 0 )
    {
        return m_Res;
    }
    public override int GetResCount()
    {
        return ( m_Res == null ? 0 : 1 );
    }
    /// <summary>
    /// The base runs first so it can still read the payload before it is cleared.
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
        m_Res = null;
    }
}

/**
 *  リソースが複数格納するクラス
 *  リソースフォルダにあるImageシートのスライスされているオブジェクトを
 *  一度に呼び出すなどの用途を想定
 */
public class ResourceArray : ResourceObj
{
    private object[] m_ResArray;
    /// <summary>
    /// Copies the elements into a new array, so later changes to the caller's array do not affect
    /// this one. res must not be null, since its Length is read.
    /// </summary>
    public ResourceArray( ulong uKey, string fileName, object[] res ) : base( uKey, fileName )
    {
        int length = res.Length;
        m_ResArray = new object[length];
        for( int i=0; i<length; ++i )
        {
            m_ResArray[i] = res[i];
        }
    }

    /// <summary>
    /// Returns null for an out-of-range index, and after release.
    /// </summary>
    public override object GetRes( int nIdx = 0 )
    {
        if( nIdx >= 0 && nIdx < GetResCount() )
        {
            return m_ResArray[nIdx];
        }
        return null;
    }

    public override int GetResCount()
    {
        return ( m_ResArray == null ? 0 : m_ResArray.Length );
    }

    /// <summary>
    /// The payload is cleared only after the base has unloaded it.
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
        m_ResArray = null;
    }
}
