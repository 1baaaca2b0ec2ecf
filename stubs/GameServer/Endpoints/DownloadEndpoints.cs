// Stand-in for the game server (not the real server): download/* — the download list of a download type
// and the record of a finished download.
using System.Collections.Generic;

namespace GameServer
{
	internal static class DownloadEndpoints
	{
		public static void Register(EndpointTable table)
		{
			// The list is the same for everyone, so it is given without a login (as on the repair path).
			table.Add("download/fileList", FileList, false);
			table.Add("download/userUpdate", UserUpdate);
		}

		/// <summary>
		/// P masterVersion, deviceCd, downloadType (DownloadManager.DLType). R Data_DownloadList: url (ends
		/// with '/'; the client GETs url + path), downloadVersion, downloadList [{path, file_version, kind}].
		/// </summary>
		private static object FileList(ApiContext ctx)
		{
			int downloadType = ctx.Params.GetInt("downloadType", DownloadCatalog.DL_NORMAL);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["url"] = ctx.BaseUrl + "/" + DownloadCatalog.URL_PATH + "/";
			result["downloadVersion"] = ctx.Files.DownloadVersion;
			result["downloadList"] = ctx.Files.ListFor(downloadType);
			return result;
		}

		/// <summary>
		/// P masterVersion, downloadVersion, downloadType: the player now has the files of that version
		/// (common/userLogin's dlEndFlg turns false).
		/// </summary>
		private static object UserUpdate(ApiContext ctx)
		{
			int version = ctx.Params.GetInt("downloadVersion");
			if (version != 0)
			{
				ctx.User.DownloadVersion = version;
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["downloadVersion"] = ctx.User.DownloadVersion;
			return result;
		}
	}
}
