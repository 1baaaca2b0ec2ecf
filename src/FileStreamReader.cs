/*
 * Adapts a StreamReader to FileIO.IFileReader so that text files, decrypted or not, can be read
 * whole through ReadToEnd.
 */
using System;
using System.Text;
using System.IO;

public class FileStreamReader : FileIO.IFileReader
{
	StreamReader reader;

	public FileStreamReader (Stream stream)
	{
		// Decodes as UTF-8, and this StreamReader constructor also honours a byte order mark if
		// one is present.
		reader	= new StreamReader(stream, System.Text.Encoding.UTF8 );
	}

	public bool ReadBoolean()
	{
		return false;
	}
	public byte ReadByte()
	{
		return 0;
	}
	public byte[] ReadBytes(int count )
	{
		return null;
	}
	public byte[] ReadBytes()
	{
		return ReadBytes(0);
	}
	public char ReadChar()
	{
		return '0';
	}
	public char[] ReadChars(int count)
	{
		return null;
	}
	public decimal ReadDecimal()
	{
		return 0;
	}
	public double ReadDouble()
	{
		return 0;
	}
	public short ReadInt16()
	{
		return 0;
	}
	public int ReadInt32()
	{
		return 0;
	}
	public long ReadInt64()
	{
		return 0;
	}
	public sbyte ReadSByte()
	{
		return 0;
	}
	public float ReadSingle()
	{
		return 0;
	}
	public string ReadString()
	{
		return String.Empty;
	}
	public ushort ReadUInt16()
	{
		return 0;
	}
	public uint ReadUInt32()
	{
		return 0;
	}
	public ulong ReadUInt64()
	{
		return 0;
	}
	public string ReadToEnd()
	{
		return reader.ReadToEnd();
	}

	public void Close()
	{
		// Closing the StreamReader also closes the stream it was given. Clearing the field makes a
		// second Close do nothing.
		if( reader != null )
		{
			reader.Close();
			reader = null;
		}
	}
	public long GetSize()
	{
		return 0;
	}
}
