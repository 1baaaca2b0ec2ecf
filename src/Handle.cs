/// <summary>
/// Hands out uint handles for object references from a fixed table and resolves them back, refusing
/// handles whose slot was freed since. A HANDLE holds the slot index in its low bits, a reuse count
/// above them and the live mark USE in bit 31. Handle&lt;T&gt; chains free slots from nUseHeadIdx
/// to nTailIdx and live ones from nHeadIdx. Init must succeed before other calls, and freed slots
/// are reused oldest first.
/// </summary>
public struct HANDLE
{
	static public uint NULL;

	uint uState;

	public HANDLE( uint uValue )
	{
		this.uState = uValue;
	}

	static public implicit operator HANDLE( uint uValue )
	{
		return new HANDLE( uValue );
	}

	static public implicit operator uint( HANDLE handle )
	{
		return handle.uState;
	}

	static public uint USE = 1u << 31;
}

public class Handle<T> where T : class
{
	public uint uTotalNum { get; private set; }
	public uint uUseNum { get; private set; }
	public int nUseHeadIdx { get; private set; }
	public int nHeadIdx { get; private set; }
	public int nTailIdx { get; private set; }

	HANDLE_TAG[] m_Tables = null;

	public Handle()
	{

	}

	public void Init( uint uTotalNum )//2^nのみ
	{
		this.Final();

		// Only powers of two are kept, since the index mask is uTotalNum - 1: 8 shifts 4 down in 3
		// steps and 1 << 3 equals 8, while 6 gives 1 << 2 = 4 and 0 gives 1, so both leave the
		// table empty after Final.
		uint uTarget = ( uTotalNum >> 1 );
		int nShift = 0;

		while( uTarget > 0 )
		{
			uTarget >>= 1;
			nShift += 1;
		}

		if( ( 1 << nShift ) != uTotalNum )
		{
			return;
		}

		m_Tables = new HANDLE_TAG[uTotalNum];

		for( uint i = 0 ; i < uTotalNum ; i++ )
		{
			m_Tables[i] = new HANDLE_TAG();
			// Every slot starts with its index as handle and links to the next, forming the free
			// list 0, 1, ..., n-1.
			m_Tables[i].handle = ( (HANDLE)i );
			m_Tables[i].nNextIdx = (int)i + 1;
		}
		m_Tables[uTotalNum - 1].nNextIdx = -1;

		this.uTotalNum = uTotalNum;
		this.uUseNum = 0;
		this.nUseHeadIdx = 0;
		this.nHeadIdx = -1;
		this.nTailIdx = (int)this.uTotalNum - 1;
	}

	public void Final()
	{
		m_Tables = null;
		this.uTotalNum = 0;
		this.uUseNum = 0;
		this.nUseHeadIdx = -1;
		this.nHeadIdx = -1;
		this.nTailIdx = -1;
	}

	public HANDLE CreateHandle( T refInst )
	{
		if( refInst == null )
		{
			return HANDLE.NULL;
		}

		if( this.uUseNum >= this.uTotalNum )
		{
			return (HANDLE)HANDLE.NULL;
		}

		this.uUseNum += 1;

		int nIdx = this.nUseHeadIdx;
		// HANDLE_TAG is a class, so changing tag changes the table entry itself.
		HANDLE_TAG tag = m_Tables[this.nUseHeadIdx];

		this.nUseHeadIdx = tag.nNextIdx;
		tag.nNextIdx = this.nHeadIdx;
		this.nHeadIdx = nIdx;

		if( this.nUseHeadIdx == -1 )
		{
			this.nTailIdx = -1;
		}

		tag.handle = ( tag.handle | ( HANDLE.USE ) );
		tag.instance = refInst;

		return tag.handle;
	}

	public void DeleteHandle( HANDLE handle )
	{
		if( handle == HANDLE.NULL )
		{
			return;
		}

		int nIdx = GetHandleToIndex( handle );
		HANDLE_TAG tag = m_Tables[nIdx];

		if( ( tag.handle & ( HANDLE.USE ) ) == 0 || tag.handle != handle )
		{
			return;
		}

		if( this.nHeadIdx == nIdx )
		{
			this.nHeadIdx = tag.nNextIdx;
		}
		else
		{
			int nPrev = this.nHeadIdx;
			while( nPrev != -1 && m_Tables[nPrev].nNextIdx != nIdx )
			{
				nPrev = m_Tables[nPrev].nNextIdx;
			}
			if( nPrev != -1 )
			{
				m_Tables[nPrev].nNextIdx = tag.nNextIdx;
			}
		}

		// Freeing clears USE and adds uTotalNum, bumping the count above the index bits so old
		// copies stop matching; with 8 slots, 0x80000003 becomes 11, and the next handle for slot
		// 3 is 0x8000000B. If the add carries into bit 31, that bit is cleared again, wrapping the
		// count.
		tag.handle &= ~( HANDLE.USE );
		tag.handle += this.uTotalNum;

		if( ( tag.handle & ( HANDLE.USE ) ) != 0 )
		{
			tag.handle &= ~( HANDLE.USE );
		}

		tag.nNextIdx = -1;

		// When the free list was empty, the freed slot becomes both its head and its tail.
		if( this.nTailIdx == -1 )
		{
			this.nUseHeadIdx = nIdx;
			this.nTailIdx = nIdx;
		}
		else
		{
			m_Tables[this.nTailIdx].nNextIdx = nIdx;
			this.nTailIdx = nIdx;
		}

		this.uUseNum -= 1;
	}

	public T GetInstance( HANDLE handle )
	{
		int nIdx = GetHandleToIndex( handle );
		HANDLE_TAG tag = m_Tables[nIdx];

		if( ( tag.handle & ( HANDLE.USE ) ) != 0 && tag.handle == handle )
		{
			return (T)tag.instance;
		}

		return null;
	}

	public T GetIdxToInstacne( int nIdx )
	{
		if( nIdx < 0 || nIdx >= this.uTotalNum )
		{
			return null;
		}

		HANDLE_TAG tag = this.m_Tables[nIdx];

		if( ( tag.handle & ( HANDLE.USE ) ) != 0 )
		{
			return tag.instance;
		}

		return null;
	}

	public HANDLE GetIdxToHandle( int nIdx )
	{
		if( nIdx < 0 || nIdx >= this.uTotalNum )
		{
			return HANDLE.NULL;
		}

		HANDLE_TAG tag = this.m_Tables[nIdx];

		return tag.handle;
	}
	/// <summary>
	/// To walk the live list, start from nHeadIdx and call this until it returns -1.
	/// </summary>
	public int GetNextIdx( int nIdx )
	{
		if( nIdx < 0 || nIdx >= this.uTotalNum )
		{
			return -1;
		}

		HANDLE_TAG tag = this.m_Tables[nIdx];

		if( ( tag.handle & ( HANDLE.USE ) ) != 0 )
		{
			return tag.nNextIdx;
		}

		return -1;
	}

	int GetHandleToIndex( HANDLE handle )
	{
		uint uMask = ( this.uTotalNum - 1 );
		return (int)( handle & ( uMask ) );
	}

	class HANDLE_TAG
	{
		public HANDLE_TAG()
		{
		}

		public HANDLE handle { get; set; }
		public int nNextIdx { get; set; }
		public T instance { get; set; }
	}
}
