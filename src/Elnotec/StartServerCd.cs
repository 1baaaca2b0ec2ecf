/*
 * Server codes for startup: in review is 1, release is 2.
 */
namespace Elnotec
{
	/**
	 * 起動時サーバーコード.
	 */
	public enum StartServerCd
	{
		InReview		= 1,
		Release			= 2
	}
}
