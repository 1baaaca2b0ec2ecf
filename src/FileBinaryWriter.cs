using System.IO;

/// <summary>
/// Forwards typed writes to a BinaryWriter over the given stream; overloads with a format or a
/// plain object write nothing.
/// </summary>
public class FileBinaryWriter : FileIO.IFileWriter {
	private BinaryWriter write = null;
	
	public FileBinaryWriter(System.IO.Stream stream) {
		write = new System.IO.BinaryWriter( stream );
	}
	
	public void Write(bool value) {
		write.Write( value );
	}
	public void Write(char value) {
		write.Write( value );
	}
	public void Write(char[] buffer) {
		write.Write( buffer );
	}
	public void Write(byte[] buffer) {
		write.Write( buffer );
	}
	public void Write(decimal value) {
		write.Write( value );
	}
	public void Write(double value) {
		write.Write( value );
	}
	public void Write(int value) {
		write.Write( value );
	}
	public void Write(long value) {
		write.Write( value );
	}
	public void Write(object value) {
		// 何もしない.
	}
	public void Write(float value) {
		write.Write( value );
	}
	public void Write(string value) {
		// BinaryWriter prefixes the string with its length, which is the form
		// FileBinaryReader.ReadString and ReadToEnd expect.
		write.Write( value );
	}
	public void Write(uint value) {
		write.Write( value );
	}
	public void Write(ulong value) {
		write.Write( value );
	}
	public void Write(string format, object arg0) {
		// 何もしない.
	}
	public void Write(string format, object[] arg) {
		// 何もしない.
	}
	public void Write(char[] buffer, int index, int count) {
		write.Write( buffer, index, count );
	}
	public void Write(string format, object arg0, object arg1) {
		// 何もしない.
	}
	public void Write(string format, object arg0, object arg1, object arg2) {
		// 何もしない.
	}
	public void Close() {
		// ライターを閉じる.
		if( write != null ) {
			write.Close();
			// Nulled so a second Close does nothing; any Write after Close throws
			// NullReferenceException.
			write = null;
		}
	}
};
