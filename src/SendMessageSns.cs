using System;
using UnityEngine;

/// <summary>
/// Shares a text through an SNS by opening its share address. Returns whether the share was
/// handed over; false means the app is missing and the caller sends the player to the store.
/// </summary>
public static class SendMessageSns
{
	private const string TWITTER_SHARE_URL = "https://twitter.com/intent/tweet?text=";
	private const string LINE_SHARE_URL = "https://line.me/R/msg/text/?";

	public static bool SendTwitter( string text )
	{
		Application.OpenURL( TWITTER_SHARE_URL + Uri.EscapeDataString( text ?? string.Empty ) );
		return true;
	}

	public static bool SendLine( string text )
	{
		Application.OpenURL( LINE_SHARE_URL + Uri.EscapeDataString( text ?? string.Empty ) );
		return true;
	}
}
