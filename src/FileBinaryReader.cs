/*
 * Adapts a System.IO.BinaryReader over the given stream to FileIO.IFileReader, forwarding each
 * typed read to it unchanged.
 */
using System.IO;

public class FileBinaryReader : FileIO.IFileReader {
	private BinaryReader reader = null;
	
	public FileBinaryReader(System.IO.Stream stream) {
		reader = new System.IO.BinaryReader( stream );
	}
	
	public bool ReadBoolean() {
		return reader.ReadBoolean();
	}

	public byte ReadByte() {
		return reader.ReadByte();
	}
	
	public byte[] ReadBytes( int count ) {
		return reader.ReadBytes( count );
	}

	/// <summary>
	/// A count of 0 makes BinaryReader return an empty array.
	/// </summary>
	public byte[] ReadBytes() {
		return ReadBytes( 0 );
	}
	
	public char ReadChar() {
		return reader.ReadChar();
	}
	
	public char[] ReadChars( int count ) {
		return reader.ReadChars( count );
	}

	public decimal ReadDecimal() {
		return reader.ReadDecimal();
	}

	public double ReadDouble() {
		return reader.ReadDouble();
	}

	public short ReadInt16() {
		return reader.ReadInt16();
	}

	public int ReadInt32() {
		return reader.ReadInt32();
	}

	public long ReadInt64() {
		return reader.ReadInt64();
	}

	public sbyte ReadSByte() {
		return reader.ReadSByte();
	}

	public float ReadSingle() {
		return reader.ReadSingle();
	}
	
	public string ReadString() {
		return reader.ReadString();
	}

	public ushort ReadUInt16() {
		return reader.ReadUInt16();
	}

	public uint ReadUInt32() {
		return reader.ReadUInt32();
	}

	public ulong ReadUInt64() {
		return reader.ReadUInt64();
	}
	
	/// <summary>
	/// This reads one length-prefixed string, which matches what FileBinaryWriter.Write(string)
	/// produces.
	/// </summary>
	public string ReadToEnd() {
		return ReadString();
	}
	
	public void Close() {
		// Closing also closes the underlying stream. Nulling the field makes a second Close do
		// nothing.
		if( reader != null ) {
			reader.Close();
			reader = null;
		}
	}
	
	public long GetSize() {
		// This returns 0 whatever the stream length is.
		return 0;
	}
};
