/*
 * Adapts a System.IO.BinaryWriter over the given stream to FileIO.IFileWriter, forwarding typed
 * writes to it.
 */
using System.IO;

public class FileBinaryWriter : FileIO.IFileWriter {
	private BinaryWriter writer = null;
	
	public FileBinaryWriter(System.IO.Stream stream) {
		writer = new System.IO.BinaryWriter( stream );
	}
	
	public void Write(bool value) {
		writer.Write( value );
	}
	public void Write(char value) {
		writer.Write( value );
	}
	public void Write(char[] buffer) {
		writer.Write( buffer );
	}
	public void Write(byte[] buffer) {
		writer.Write( buffer );
	}
	public void Write(decimal value) {
		writer.Write( value );
	}
	public void Write(double value) {
		writer.Write( value );
	}
	public void Write(int value) {
		writer.Write( value );
	}
	public void Write(long value) {
		writer.Write( value );
	}
	/// <summary>
	/// This overload and the format overloads below write nothing to the stream.
	/// </summary>
	public void Write(object value) {
		// 何もしない.
	}
	public void Write(float value) {
		writer.Write( value );
	}
	/// <summary>
	/// BinaryWriter writes a length prefix and then the encoded characters, which
	/// FileBinaryReader.ReadString reads back.
	/// </summary>
	public void Write(string value) {
		writer.Write( value );
	}
	public void Write(uint value) {
		writer.Write( value );
	}
	public void Write(ulong value) {
		writer.Write( value );
	}
	public void Write(string format, object arg0) {
		// 何もしない.
	}
	public void Write(string format, object[] arg) {
		// 何もしない.
	}
	public void Write(char[] buffer, int index, int count) {
		writer.Write( buffer, index, count );
	}
	public void Write(string format, object arg0, object arg1) {
		// 何もしない.
	}
	public void Write(string format, object arg0, object arg1, object arg2) {
		// 何もしない.
	}
	public void Close() {
		// ライターを閉じる.
		if( writer != null ) {
			// This closes the underlying stream as well. After the field is nulled, a later Close
			// does nothing.
			writer.Close();
			writer = null;
		}
	}
};
