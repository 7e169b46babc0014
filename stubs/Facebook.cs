// Stand-in for the Facebook SDK for Unity, a sign-in service that can't be had here: plain, with only
// the members the scripts call. Login always succeeds; a post is printed, not sent. Callbacks run at once.
using System;
using System.Collections.Generic;

public delegate void InitDelegate();

public delegate void FacebookDelegate( FBResult result );

public class FBResult
{
	public string Error;
	public string Text;
}

public static class FB
{
	public static bool IsLoggedIn;

	public static void Init( InitDelegate onInitComplete )
	{
		onInitComplete();
	}

	public static void Login( string scope, FacebookDelegate callback )
	{
		IsLoggedIn = true;
		callback( new FBResult() );
	}

	public static void Feed( string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback )
	{
		Console.WriteLine( "FB.Feed posts " + link );
		string text = "posted: " + linkName + " | " + linkCaption + " | " + link + " | " + linkDescription;
		callback( new FBResult { Text = text } );
	}
}
