/*
 * Guesses which text encoding a string's bytes use, after writing the string with a BinaryWriter
 * into a memory stream. The bytes are checked in a fixed order: control bytes point to UTF-16 or
 * to binary data, then 7-bit-only bytes to ASCII, then ISO-2022-JP escape sequences. Last, the
 * counts of byte runs valid in Shift_JIS, EUC-JP and UTF-8 are compared. It returns null when the
 * data looks binary or no count clearly wins.
 */
using System.Text;
using System.IO;

public static class Encode
{
	static public Encoding GetCode( string strings )
	{
		using( MemoryStream ms = new MemoryStream() )
		{
			// writer
			using( BinaryWriter bw = new BinaryWriter( ms ) )
			{
				//上記の文字を書く
				bw.Write( strings );
				bw.Flush();

				// readのためにバッファを分けて読み込む
				byte[] inBuffer = ms.GetBuffer();
				// GetBuffer returns the whole backing array, so size is taken from the stream's
				// length to leave out the unused bytes past the written data. BinaryWriter.Write(string) puts a length prefix
				// before the UTF-8 bytes.
				int size = (int)ms.Length;
				byte b1, b2, b3, b4 = 0;

				// null文字による判定
				bool fileFlag = false;
				for( int i = 0; i < size; i++ )
				{
					b1 = inBuffer[i];
					// Any byte up to 0x06, or 0x7F or 0xFF, marks the data as binary, but a 0x00
					// followed by a byte up to 0x7F is taken as UTF-16 little-endian and returned
					// at once, before the binary verdict is applied.
					if( b1 <= 0x06 || b1 == 0x7F || b1 == 0xFF )
					{
						// 制御文字
						fileFlag = true;//このファイルはバイナリファイルで。テキストファイルではない。
						if( b1 == 0x00 && i < size - 1 && inBuffer[i + 1] <= 0x7F )
						{
							return ( Encoding.Unicode );
						}
					}
				}

				if( fileFlag ) return ( null );

				// Jis
				bool jisFlag = true;
				for( int i = 0; i < size; i++ )
				{
					b1 = inBuffer[i];
					if( b1 == 0x1b || 0x80 <= b1 )
					{
						jisFlag = false;
						break;
					}
				}
				if( jisFlag == true ) return ( Encoding.ASCII );

				// JISかutf-8
				for( int i = 0; i < size - 2; i++ )
				{
					b1 = inBuffer[i];
					b2 = inBuffer[i + 1];
					b3 = inBuffer[i + 2];
					// Each ESC-led sequence matched here is an ISO-2022-JP mode switch, and the
					// first one found decides the result.
					if( b1 == 0x1b )
					{
						if( b2 == 0x24 && b3 == 0x40 )
						{
							return ( Encoding.GetEncoding( 50220 ) );//iso2022jp
						}
						else if( b2 == 0x24 && b3 == 0x42 )
						{
							return ( Encoding.GetEncoding( 50220 ) );
						}
						else if( b2 == 0x28 )
						{
							if( b3 == 0x42 || b3 == 0x4A )
							{
								return ( Encoding.GetEncoding( 50220 ) );
							}
						}
						if( b2 == 0x28 && b3 == 0x49 )
						{
							return ( Encoding.GetEncoding( 50220 ) );
						}
						else if( i < size - 3 )
						{
							b4 = inBuffer[i + 3];
							if( b2 == 0x24 && b3 == 0x28 && b4 == 0x44 )
							{
								return ( Encoding.GetEncoding( 50220 ) );
							}
							else if( i < size - 5 && b2 == 0x26 && b3 == 0x40 && b4 == 0x1B && inBuffer[i + 4] == 0x24 && inBuffer[i + 5] == 0x42 )
							{
								return ( Encoding.GetEncoding( 50220 ) );
							}
						}
					}
				}

				// sglcodeだった場合
				int sjisLength = 0;
				// Each counting loop adds bytes that fall in valid lead and trail ranges and skips
				// past a matched pair or triple, so no byte is counted twice within one encoding.
				for( int i = 0; i < size - 1; i++ )
				{
					b1 = inBuffer[i];
					b2 = inBuffer[i + 1];

					if( ( ( 0x81 <= b1 && b1 <= 0x9F ) || ( 0xE0 <= b1 && b1 <= 0xFC ) ) && ( ( 0x40 <= b2 && b2 <= 0x7E ) || ( 0x80 <= b2 && b2 <= 0xFC ) ) )
					{
						sjisLength += 2;
						i++;
					}
				}

				int eucLength = 0;
				for( int i = 0; i < size - 1; i++ )
				{
					b1 = inBuffer[i];
					b2 = inBuffer[i + 1];

					if( ( ( 0xA1 <= b1 && b1 <= 0xFE && 0xA1 <= b2 && b2 <= 0xFE ) || ( b1 == 0x8E && 0xA1 <= b2 && b2 <= 0xDF ) ) )
					{
						eucLength += 2;
						i++;
					}
					else if( i < size - 2 )
					{
						b3 = inBuffer[i + 2];
						if( b1 == 0x8F && 0xA1 <= b2 && b2 <= 0xFE && 0xA1 <= b3 && b3 <= 0xFE )
						{
							eucLength += 3;
							i += 2;
						}
					}
				}

				int utf8Length = 0;
				for( int i = 0; i < size - 1; i++ )
				{
					b1 = inBuffer[i];
					b2 = inBuffer[i + 1];

					if( ( 0xC0 <= b1 && b1 <= 0xDF && 0x80 <= b2 && b2 <= 0xBF ) )
					{
						utf8Length += 2;
						i++;
					}
					else if( i < size - 2 )
					{
						b3 = inBuffer[i + 2];
						if( 0xE0 <= b1 && b1 <= 0xEF && 0x80 <= b2 && b2 <= 0xBF && 0x80 <= b3 && b3 <= 0xBF )
						{
							utf8Length += 3;
							i += 2;
						}
					}
				}

				// eucかsjisかutf-8
				if( eucLength > sjisLength && eucLength > utf8Length )
				{
					return ( Encoding.GetEncoding( 51932 ) );//euc
				}
				if( sjisLength > eucLength && sjisLength > utf8Length )
				{
					return ( Encoding.GetEncoding( 932 ) );//sjis
				}
				if( utf8Length > eucLength && utf8Length > sjisLength )
				{
					return ( Encoding.UTF8 );
				}

				return ( null );
			}
		}
	}
}
