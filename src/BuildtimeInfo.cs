using System;
using System.Globalization;
using System.IO;

/// <summary>
/// When this build was made: the time the game assembly was written.
/// </summary>
public static class BuildtimeInfo
{
	public static string DateTimeString()
	{
		DateTime time = DateTime.MinValue;
		string location = typeof( BuildtimeInfo ).Assembly.Location;
		if( !string.IsNullOrEmpty( location ) && File.Exists( location ) )
		{
			time = File.GetLastWriteTime( location );
		}
		return time.ToString( "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture );
	}
}
