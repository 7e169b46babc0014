/*
 * Drives the whole program through typed commands. xUnit builds a new Jobs for each test, so the
 * constructor boots a fresh world each time. Run captures what the commands print, while Obj and
 * Shown read the static object list, including inactive objects. The tests follow gaze timing on
 * the main menu, the movie and exit panels, the gallery's fades and views, and the CTA screen's
 * buttons.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Each test starts the program as the start does and types its commands. One class, so the tests
// run one at a time: the engine stand-in is static.
public class Jobs
{
	public Jobs()
	{
		// Boot clears only Engine.objects. Static fields elsewhere, such as FB.IsLoggedIn, keep
		// their values from earlier tests.
		Program.Boot();
	}

	static string Run( params string[] commands )
	{
		StringWriter output = new StringWriter();
		// Each Run installs a new writer, so its result holds only that call's output, including
		// the "> command" echoes.
		Console.SetOut( output );
		foreach ( string command in commands )
		{
			Program.Command( command );
		}
		return output.ToString();
	}

	static GameObject Obj( string name )
	{
		// Unlike GameObject.Find, this also finds inactive objects. With repeated names, the
		// earliest created one wins.
		return Engine.objects.Find( go => go.name == name );
	}

	static bool Shown( string name )
	{
		return Obj( name ).activeInHierarchy;
	}

	static Material Bkgnd { get { return Obj( "BkgndLeft" ).renderer.material; } }

	static void ToCta()
	{
		// Play returns from the movie at once and shows the exit panel. Continue asks for CTA, and
		// the first of the six waited frames builds it.
		Run( "click Play", "click Continue", "wait 0.1" );
	}

	[Fact]
	public void StartKeepsTheCardboardRigAndShowsTheMainPanel()
	{
		Assert.True( Shown( "CardboardCam" ) );
		// Obj also finds inactive objects, so this expects the GearVR rig to be destroyed, not
		// just hidden.
		Assert.Null( Obj( "GearVRCam" ) );
		Assert.True( Shown( "MainPanel" ) );
		Assert.False( Shown( "GalleryPanel" ) || Shown( "ExitPanel" ) );
	}

	[Fact]
	public void GazePressesAfterThePrePhaseAndTheAnimation()
	{
		UISprite sprite = Obj( "Gallery" ).GetComponent<UISprite>();
		// The camera sits at the origin, so this look points at Gallery's (1.5, 0, 9) at 0
		// degrees. After 18 frames the sprite is still unset and the start sound plays.
		Run( "look 1.5 0 9", "wait 0.3" );
		Assert.Null( sprite.spriteName );
		Assert.True( Obj( "Gallery" ).GetComponent<AudioSource>().isPlaying );
		Run( "wait 0.2" );
		Assert.NotNull( sprite.spriteName );
		Assert.False( Shown( "GalleryPanel" ) );
		Run( "wait 0.3" );
		Assert.True( Shown( "GalleryPanel" ) );
	}

	[Fact]
	public void LookingAwayResetsTheGaze()
	{
		GameObject btn = Obj( "Gallery" );
		Run( "look 1.5 0 9", "wait 0.55" );
		Assert.True( btn.transform.children[0].localScale.x > 0f );
		// Straight ahead is about 9.5 degrees off the button, past the 5-degree limit, so the gaze
		// resets.
		Run( "look 0 0 1", "wait 0.5" );
		Assert.Equal( "Gaze0", btn.GetComponent<UISprite>().spriteName );
		Assert.Equal( 0f, btn.transform.children[0].localScale.x );
		Assert.False( btn.GetComponent<AudioSource>().isPlaying );
		// A new gaze starts over with the pre phase.
		Run( "look 1.5 0 9", "wait 0.5" );
		Assert.False( Shown( "GalleryPanel" ) );
	}

	[Fact]
	public void PlayShowsTheMovieThenTheExitPanel()
	{
		Assert.Contains( "Movie Movie.mp4 plays", Run( "click Play" ) );
		Assert.True( Shown( "ExitPanel" ) );
		Assert.False( Shown( "MainPanel" ) );
	}

	[Fact]
	public void PlayAgainByGazeShowsTheMovieAgain()
	{
		Run( "click Play" );
		// This aims at PlayAgain at (-1.5, 0, 9). 0.8 seconds is long enough for a full gaze, as
		// in the Gallery test.
		Assert.Contains( "Movie", Run( "look -1.5 0 9", "wait 0.8" ) );
		Assert.True( Shown( "ExitPanel" ) );
	}

	[Fact]
	public void ContinueLoadsCtaAndShutsTheVRCamerasDown()
	{
		Run( "click Play", "click Continue" );
		// Continue only requests CTA, so the load message appears during the wait.
		Assert.Contains( "Loaded scene CTA", Run( "wait 0.1" ) );
		Assert.Null( VRCamMgr.Instance );
		Assert.Null( Obj( "CardboardCam" ) );
		Assert.True( Shown( "CTAPanel" ) );
		Assert.False( Shown( "SignupPanel" ) || Shown( "TwitterPanel" ) || Shown( "FacebookPanel" ) || Shown( "DebugFBConsole" ) );
	}

	[Fact]
	public void GalleryFadesInThePendingViewAndPulsesTheArrows()
	{
		// After 21 frames, both the panel alpha and the background's _Blend are expected to be
		// mid-fade toward the pending view.
		Run( "click Gallery", "wait 0.35" );
		Assert.InRange( Obj( "GalleryPanel" ).GetComponent<TweenAlpha>().value, 0.2f, 0.8f );
		Assert.InRange( Bkgnd.GetFloat( "_Blend" ), 0.2f, 0.8f );
		Assert.Equal( "3DH_MainLobby", Bkgnd.GetTexture( "_CrossTex" ).name );
		Run( "wait 1" );
		Assert.Equal( 1f, Obj( "GalleryPanel" ).GetComponent<TweenAlpha>().value );
		Assert.Equal( "3DH_MainLobby", Bkgnd.mainTexture.name );
		// The arrows are expected nine units ahead but under the camera rig. The stub's parent
		// setter keeps the world position.
		Assert.Equal( "(0, 0, 9)", Obj( "LookUpArrows" ).transform.position.ToString() );
		Assert.Same( Obj( "CardboardCam" ).transform, Obj( "LookUpArrows" ).transform.parent );
		Assert.True( Shown( "LookUpArrows" ) );
		Run( "wait 3.5" );
		Assert.False( Shown( "LookUpArrows" ) );
	}

	[Fact]
	public void ViewButtonsCrossfadeAndDropPressesMidFadeOrOfTheShownView()
	{
		// "look 0 -4 3" normalizes to y = -0.8, below -0.5, so the view buttons enable. Straight
		// down then sits at least 36 degrees off every button, so the clicks typed next meet no
		// gaze press.
		Run( "click Gallery", "wait 4.5", "look 0 -4 3", "wait 0.1", "look 0 -1 0" );
		// Both clicks land before a frame runs, so Terrace arrives mid-fade and is dropped.
		// EastLobby's texture shows.
		Run( "click EastLobby", "click Terrace", "wait 1" );
		Assert.Equal( "3DH_Museum", Bkgnd.mainTexture.name );
		Assert.False( Shown( "LookUpArrows" ) );
		// EastLobby is now the view on show and is dropped, so Terrace goes through.
		Run( "click EastLobby", "click Terrace", "wait 1" );
		Assert.Equal( "3DH_RoofDeck", Bkgnd.mainTexture.name );
		Run( "click WestLobby", "wait 1" );
		Assert.Equal( "3DH_MainLobby", Bkgnd.mainTexture.name );
		Assert.True( Shown( "LookUpArrows" ) );
	}

	[Fact]
	public void LookingDownShowsTheViewButtonsAndUpHidesThem()
	{
		Transform container = Obj( "ButtonContainer" ).transform;
		Run( "click Gallery", "look 0 -4 3", "wait 0.7" );
		Assert.True( Shown( "ButtonContainer" ) );
		// The container is expected to move to the side the head faces: z = 1.5 here, and -1.5
		// after "look 0 -4 -3" once it has faded fully out.
		Assert.Equal( "(0, -2, 1.5)", container.position.ToString() );
		Assert.Equal( 1f, container.gameObject.GetComponent<TweenAlpha>().value );
		// Back down before the fade passes half: the buttons stay where they were.
		Run( "look 0 0 1", "wait 0.1", "look 0 -4 -3", "wait 0.1" );
		Assert.Equal( "(0, -2, 1.5)", container.position.ToString() );
		Run( "look 0 0 1", "wait 0.7" );
		Assert.Equal( 0f, container.gameObject.GetComponent<TweenAlpha>().value );
		Run( "look 0 -4 -3", "wait 0.1" );
		Assert.Equal( "(0, -2, -1.5)", container.position.ToString() );
	}

	[Fact]
	public void BackFadesToTheOriginalBackgroundThenTheMainPanel()
	{
		// The first Back comes 0.2 seconds into the gallery's opening fade and is expected to be
		// dropped.
		Run( "click Gallery", "look 0 -4 3", "wait 0.2", "look 0 -1 0", "click Back", "wait 1" );
		Assert.True( Shown( "GalleryPanel" ) );
		Run( "click Back", "wait 1" );
		Assert.Equal( "Background", Bkgnd.mainTexture.name );
		Assert.True( Shown( "MainPanel" ) );
		Assert.False( Shown( "GalleryPanel" ) );
		// The arrows are placed on the first showing only.
		Run( "look 1.5 0 9", "click Gallery" );
		// The head now faces the Gallery button, yet the arrows keep their first place.
		Assert.Equal( "(0, 0, 9)", Obj( "LookUpArrows" ).transform.position.ToString() );
	}

	[Fact]
	public void FacebookInitsLogsInAndPosts()
	{
		ToCta();
		Assert.Contains( "Success Response", Run( "click Facebook" ) );
		Assert.True( FB.IsLoggedIn );
		Assert.Contains( "Success Response", Run( "click Facebook" ) );
	}

	[Fact]
	public void TwitterOpensTheEscapedTweet()
	{
		ToCta();
		Assert.Contains( "tweet?text=Just+saw+a+great+%23SnackLab+%23VR+video!+Download+this+app+%26+check+it+out!+http%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.examplebrand.vrapp&lang=en", Run( "click Twitter" ) );
	}

	[Fact]
	public void SignupEmptiesTheFormAndBackOrCompleteReturns()
	{
		ToCta();
		Obj( "Name" ).GetComponent<UIInput>().value = "Ann";
		Run( "click Signup" );
		Assert.Equal( "", Obj( "Name" ).GetComponent<UIInput>().value );
		Assert.True( Shown( "SignupPanel" ) );
		Assert.False( Shown( "CTAPanel" ) );
		Run( "click Back" );
		Assert.True( Shown( "CTAPanel" ) );
		Run( "click Signup", "click CompleteSignup" );
		Assert.True( Shown( "CTAPanel" ) );
		Assert.False( Shown( "SignupPanel" ) );
	}

	[Fact]
	public void MoreVRLoadsStartupAndIgnoresLaterPresses()
	{
		ToCta();
		// None of the echoed commands contains "Response", so any match would come from a press
		// handled after MoreVR.
		Assert.DoesNotContain( "Response", Run( "click MoreVR", "click Facebook", "click Signup" ) );
		Assert.False( Shown( "SignupPanel" ) );
		Assert.Contains( "Loaded scene Startup_Cardboard", Run( "wait 0.1" ) );
		Assert.True( Shown( "MainPanel" ) );
		// The rebuilt Startup scene's VRCamMgr sets Instance again in its Awake.
		Assert.NotNull( VRCamMgr.Instance );
	}

	[Fact]
	public void DebugConsoleShowsWithoutTheFacebookPanel()
	{
		ToCta();
		// DebugConsole is a root object, so it stays clickable whatever panel is shown.
		Run( "click DebugConsole" );
		Assert.True( Shown( "DebugFBConsole" ) );
		Assert.False( Shown( "FacebookPanel" ) || Shown( "CTAPanel" ) );
	}
}
