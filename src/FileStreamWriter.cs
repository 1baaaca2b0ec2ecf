using System.IO;

public class FileStreamWriter : FileIO.IFileWriter
{
	StreamWriter write;

	public FileStreamWriter(Stream stream)
	{
		write		= new StreamWriter(stream);
	}

	public void Write(bool value)
	{
		write.Write( value );
	}
	public void Write(char value)
	{
		write.Write( value );
	}
	public void Write(char[] buffer)
	{
		write.Write( buffer );
	}
	public void Write(byte[] buffer)
	{
		write.Flush();
		write.BaseStream.Write( buffer, 0, buffer.Length );
	}
	public void Write(decimal value)
	{
		write.Write( value );
	}
	public void Write(double value)
	{
		write.Write( value );
	}
	public void Write(int value)
	{
		write.Write( value );
	}
	public void Write(long value)
	{
		write.Write( value );
	}
	public void Write(object value)
	{
		write.Write( value );
	}
	public void Write(float value)
	{
		write.Write( value );
	}
	public void Write(string value)
	{
		write.Write( value );
	}
	public void Write(uint value)
	{
		write.Write( value );
	}
	public void Write(ulong value)
	{
		write.Write( value );
	}
	public void Write(string format, object arg0)
	{
		write.Write( format, arg0 );
	}
	public void Write(string format, object[] arg )
	{
		write.Write( format, arg );
	}
	public void Write(char[] buffer, int index, int count)
	{
		write.Write( buffer, index, count );
	}
	public void Write(string format, object arg0, object arg1)
	{
		write.Write( format, arg0, arg1 );
	}
	public void Write(string format, object arg0, object arg1, object arg2)
	{
		write.Write( format, arg0, arg1, arg2 );
	}

	public void Close()
	{
		write.Close();
	}
}
