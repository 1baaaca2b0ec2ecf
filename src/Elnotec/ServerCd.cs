/*
 * Numeric codes for server environments such as development, staging, release, review, stress test
 * and verification.
 */
namespace Elnotec
{
	/**
	 * サーバーコード.
	 */
	public enum ServerCd
	{
		Develop 		= 0,
		Staging			= 1,
		Release			= 2,
		InReview		= 3,
		StressTest		= 99,
		Dev_Stg2		= 100,
		Check_Script	= 200,
		Gl001			= 201,
		Check_Kassen	= 202,
		Gl002			= 203,
		Gl003			= 204,
		Verify001		= 300,
		Verify002		= 301
	}
}
