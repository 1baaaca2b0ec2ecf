/*
 * Adapts a StreamWriter to FileIO.IFileWriter, writing each value as text. FileManager uses this
 * type for its text writes.
 */
using System.IO;

public class FileStreamWriter : FileIO.IFileWriter
{
	StreamWriter writer;

	public FileStreamWriter(Stream stream)
	{
		// Uses StreamWriter's default encoding, UTF-8 without a byte order mark, which
		// FileStreamReader's UTF-8 decoding reads back.
		writer		= new StreamWriter(stream);
	}

	public void Write(bool value)
	{
		writer.Write( value );
	}
	public void Write(char value)
	{
		writer.Write( value );
	}
	public void Write(char[] buffer)
	{
		writer.Write( buffer );
	}
	public void Write(byte[] buffer)
	{
		// Text still held in the writer's buffer must reach the stream before the raw bytes, or it
		// would land after them.
		writer.Flush();
		writer.BaseStream.Write( buffer, 0, buffer.Length );
	}
	public void Write(decimal value)
	{
		writer.Write( value );
	}
	public void Write(double value)
	{
		writer.Write( value );
	}
	public void Write(int value)
	{
		writer.Write( value );
	}
	public void Write(long value)
	{
		writer.Write( value );
	}
	public void Write(object value)
	{
		writer.Write( value );
	}
	public void Write(float value)
	{
		writer.Write( value );
	}
	public void Write(string value)
	{
		writer.Write( value );
	}
	public void Write(uint value)
	{
		writer.Write( value );
	}
	public void Write(ulong value)
	{
		writer.Write( value );
	}
	public void Write(string format, object arg0)
	{
		writer.Write( format, arg0 );
	}
	public void Write(string format, object[] arg )
	{
		writer.Write( format, arg );
	}
	public void Write(char[] buffer, int index, int count)
	{
		writer.Write( buffer, index, count );
	}
	public void Write(string format, object arg0, object arg1)
	{
		writer.Write( format, arg0, arg1 );
	}
	public void Write(string format, object arg0, object arg1, object arg2)
	{
		writer.Write( format, arg0, arg1, arg2 );
	}

	public void Close()
	{
		// Flushes buffered text and closes the stream passed in, which for encrypted files is the
		// CryptoStream.
		writer.Close();
	}
}
