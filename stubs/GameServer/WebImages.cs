// Stand-in for the game server (not the real server): the web images the client fetches with WWW from the
// web view domain (Api.DLWebTexture for the login bonus and beginner mission backgrounds, which retries until
// it gets one; PopupNewsItem for news banners). GET <base>/web/image/<name>.png is answered with a blank
// 1x1 PNG, so the fetch ends.
using System;

namespace GameServer
{
	internal static class WebImages
	{
		/// <summary>URL path (no leading slash) under which the images are served.</summary>
		public const string URL_PATH = "web/image/";

		private static readonly byte[] BLANK_PNG = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		/// <summary>The path the client appends to the web view domain for an image name ("" stays "").</summary>
		public static string Path(string name)
		{
			return string.IsNullOrEmpty(name) ? string.Empty : "/" + URL_PATH + name + ".png";
		}

		/// <summary>The image for a GET path (without leading slash), or null when the path is not one.</summary>
		public static byte[] Find(string path)
		{
			return path.StartsWith(URL_PATH, StringComparison.Ordinal) ? BLANK_PNG : null;
		}
	}
}
