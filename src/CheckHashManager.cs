/// <summary>
/// Result codes of the server's login-hash check, as sent in a response's "code".
/// </summary>
public class CheckHashManager
{
	public enum Response
	{
		/// <summary>成功 (Billing and Api read code 0 as success)</summary>
		OK = 0,
		/// <summary>ログインデータ不正</summary>
		ERROR_LOGIN_DATA_VERY_ERROR = 1,
		/// <summary>ログインデータ期限切れ</summary>
		ERROR_LOGIN_DATA_TIMEOUT = 2,
	}
}
