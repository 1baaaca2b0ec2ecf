using UnityEngine;

/// <summary>
/// Opens an app's page in the store.
/// </summary>
public static class OpenStore
{
	public static void Open( string url )
	{
		if( string.IsNullOrEmpty( url ) )
		{
			return;
		}
		Application.OpenURL( url );
	}
}
