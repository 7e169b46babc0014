/*
 * Boot registers the two scene builders in Engine.scenes, asks for Startup_Cardboard and runs one
 * frame, so that the builder and then every new script's Awake, Start and Update all run before
 * any command. Main then hands each input line to Command, and the tests call Boot and Command
 * directly. Command turns look into the camera's forward vector and click into an OnClick message
 * to the first active object of that name. It turns wait into whole frames and show into a listing
 * of the active objects. All state lives in the static Engine lists.
 */
using System;
using UnityEngine;

// The host's part, which Unity plays on the phone: builds the two scenes as Unity would load them,
// runs the frame loop and reads typed commands that stand in for the headset and the touch screen.
public static class Program
{
	/// <summary>
	/// Every frame advances time by one sixtieth of a second, and wait counts its frames in these
	/// steps.
	/// </summary>
	const float FRAME = 1f / 60f;
	const string HELP = "Commands: look X Y Z (the head turns) | click NAME (a tap) | wait SECONDS | show";

	static void Main()
	{
		Boot();
		string line;
		// ReadLine gives null at the end of input, which ends the program.
		while ( null != ( line = Console.ReadLine() ) )
		{
			try
			{
				// float.Parse throws FormatException on a non-number after look or wait, and the
				// help text is printed in its place. Any other exception leaves Main.
				Command( line );
			}
			catch ( FormatException )
			{
				Console.WriteLine( HELP );
			}
		}
	}

	public static void Boot()
	{
		// Clearing the list drops every object from an earlier Boot, so each test's constructor
		// starts with only what the Startup builder makes.
		Engine.objects.Clear();
		Engine.scenes["Startup_Cardboard"] = Startup;
		Engine.scenes["CTA"] = Cta;
		// This call only records the scene name. The Frame after it runs the builder, then Awake,
		// Start and Update on the new objects.
		Application.LoadLevelAsync( "Startup_Cardboard" );
		Engine.Frame( FRAME );
	}

	public static void Command( string line )
	{
		Console.WriteLine( "> " + line );
		// Repeated spaces give no empty words. An empty line gives cmd "", which falls through to
		// the help text.
		string[] w = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		string cmd = w.Length > 0 ? w[0] : "";
		// look needs exactly three numbers and a live VRCamMgr, so once the CTA scene has shut the
		// manager down, look prints help.
		if ( "look" == cmd && 4 == w.Length && null != VRCamMgr.Instance )
		{
			// For example, "look 1.5 0 9" has magnitude about 9.12, which gives a forward of about
			// (0.16, 0, 0.99), pointing straight at the Gallery button.
			VRCamMgr.Instance.GetOVRCamera().transform.forward = new Vector3( float.Parse( w[1] ), float.Parse( w[2] ), float.Parse( w[3] ) ).normalized;
		}
		else if ( "click" == cmd && 2 == w.Length )
		{
			// Find matches active objects only, so a button on a hidden panel reads as not on
			// screen. Where names repeat, as with the three Back buttons, the first active one in
			// creation order is used.
			GameObject go = GameObject.Find( w[1] );
			if ( null == go )
			{
				Console.WriteLine( "Nothing named " + w[1] + " on screen" );
			}
			else
			{
				go.SendMessage( "OnClick" );
			}
		}
		else if ( "wait" == cmd && 2 == w.Length )
		{
			// Seconds are rounded to whole frames: "wait 0.35" runs 21 frames, and "wait 0.001" or
			// a negative time runs none.
			for ( int i = (int)Math.Round( float.Parse( w[1] ) / FRAME ); i > 0; i-- )
			{
				Engine.Frame( FRAME );
			}
		}
		else if ( "show" == cmd )
		{
			// Objects are listed in creation order, with their world position, their texture name
			// if they have a renderer with a texture, and their TweenAlpha value to two decimals.
			foreach ( GameObject go in Engine.objects )
			{
				if ( go.activeInHierarchy )
				{
					string text = go.name + " " + go.transform.position;
					Renderer shown = go.renderer;
					if ( null != shown && null != shown.material.mainTexture )
					{
						text += " texture " + shown.material.mainTexture.name;
					}
					TweenAlpha tween = go.GetComponent<TweenAlpha>();
					if ( null != tween )
					{
						text += " alpha " + tween.value.ToString( "0.##" );
					}
					Console.WriteLine( text );
				}
			}
		}
		else
		{
			Console.WriteLine( HELP );
		}
	}

	static GameObject Child( GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f )
	{
		GameObject go = new GameObject( name );
		// A null parent leaves the object at the root. The local position is set after parenting,
		// so x, y and z count from the parent.
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3( x, y, z );
		return go;
	}

	static GameObject Button( GameObject parent, string name, Action onClick, float x = 0f, float y = 0f, float z = 0f )
	{
		GameObject go = Child( parent, name, x, y, z );
		// The lambda drops the GameObject that the listener passes and runs the plain action.
		UIEventListener.Get( go ).onClick = delegate { onClick(); };
		return go;
	}

	// A gaze button with its sprite frames, its sounds and the bars that fill while it is looked at.
	static void GazeButton( GameObject parent, string name, Action onClick, float x, float z )
	{
		GameObject go = Button( parent, name, onClick, x, 0f, z );
		GazeAnimButton btn = go.AddComponent<GazeAnimButton>();
		UISpriteAnimationPlus anim = go.GetComponent<UISpriteAnimationPlus>();
		// The sprite frames are Gaze0 through Gaze9.
		anim.namePrefix = "Gaze";
		anim.frameCount = 10;
		// Both sources sit on the button itself, so GetComponent<AudioSource> on it returns the
		// start sound first.
		btn.gazeStartAudio = go.AddComponent<AudioSource>();
		btn.gazeStoppedAudio = go.AddComponent<AudioSource>();
		// MainLg is the first child, the one the tests read as children[0].
		btn.gazeMainLg = Child( go, "MainLg" );
		btn.gazeMainSm = Child( go, "MainSm" );
		btn.gazeSubLg = Child( go, "SubLg" );
		btn.gazeSubLg.AddComponent<UIWidget>().rightAnchor.absolute = 40;
		btn.gazeSubSm = Child( go, "SubSm" );
	}

	static GameObject Rig( GameObject mgr, string name )
	{
		GameObject rig = Child( mgr, name );
		rig.AddComponent<Camera>();
		// Each rig starts inactive with a Camera, and VRCamMgr's Awake picks which one to use.
		rig.SetActive( false );
		return rig;
	}

	static Renderer Background( string name )
	{
		Renderer bkgnd = new GameObject( name ).AddComponent<Renderer>();
		// The texture name Background is the one the gallery's Back must restore.
		bkgnd.material.mainTexture = new Texture2D { name = "Background" };
		return bkgnd;
	}

	static void Startup()
	{
		GameObject mgr = new GameObject( "VRCamMgr" );
		// Builders only create objects and fill fields. Awake runs later in Frame, so the rig and
		// panel fields are in place when VRCamMgr and MainMenu read them.
		VRCamMgr vr = mgr.AddComponent<VRCamMgr>();
		vr.gearVRCamController = Rig( mgr, "GearVRCam" );
		vr.cardboardCamController = Rig( mgr, "CardboardCam" );

		MainMenu menu = new GameObject( "MainMenu" ).AddComponent<MainMenu>();
		menu.mainPanel = new GameObject( "MainPanel" );
		GalleryPanel gallery = menu.galleryPanel = new GameObject( "GalleryPanel" ).AddComponent<GalleryPanel>();
		GazeButton( menu.mainPanel, "Play", menu.PlayMovie, -1.5f, 9f );
		// The pending view is set before the panel switch, because SetActivePanel calls
		// OnAboutToShow for the gallery.
		GazeButton( menu.mainPanel, "Gallery", () => { gallery.SetPendingView( GalleryPanel.View.WestLobby ); menu.SetActivePanel( MainMenu.Panel.Gallery ); }, 1.5f, 9f );

		gallery.bkgndLeft = Background( "BkgndLeft" );
		gallery.bkgndRight = Background( "BkgndRight" );
		gallery.lookUpArrows = Child( gallery.gameObject, "LookUpArrows" );
		gallery.lookUpArrows.AddComponent<Renderer>();
		gallery.buttonContainer = Child( gallery.gameObject, "ButtonContainer", 0f, -2f );
		// The view buttons start hidden, at alpha 0.
		gallery.buttonContainer.AddComponent<TweenAlpha>().value = 0f;
		// There is one button per View name, placed at x = i * 0.5 - 1.5. A press sends "On" +
		// name + "Btn" to the gallery, and a name with no such method does nothing.
		string[] views = Enum.GetNames( typeof( GalleryPanel.View ) );
		for ( int i = 0; i < views.Length; i++ )
		{
			// handler is declared inside the loop, so each lambda keeps its own name.
			string handler = "On" + views[i] + "Btn";
			GazeButton( gallery.buttonContainer, views[i], () => gallery.gameObject.SendMessage( handler ), i * 0.5f - 1.5f, 0f );
		}
		GazeButton( gallery.buttonContainer, "Back", gallery.OnBackBtn, 1.5f, 0f );

		menu.exitPanel = new GameObject( "ExitPanel" ).AddComponent<ExitPanel>();
		GazeButton( menu.exitPanel.gameObject, "PlayAgain", menu.exitPanel.OnPlayAgainBtn, -1.5f, 9f );
		GazeButton( menu.exitPanel.gameObject, "Continue", menu.exitPanel.OnContinueBtn, 1.5f, 9f );
	}

	static void Cta()
	{
		CTA cta = new GameObject( "CTA" ).AddComponent<CTA>();
		cta.ctaPanel = new GameObject( "CTAPanel" ).AddComponent<UIPanel>();
		cta.facebookPanel = new GameObject( "FacebookPanel" ).AddComponent<UIPanel>();
		cta.twitterPanel = new GameObject( "TwitterPanel" ).AddComponent<UIPanel>();
		cta.signupPanel = new GameObject( "SignupPanel" ).AddComponent<OrderPanel>();
		cta.dbgFBConsole = new GameObject( "DebugFBConsole" );
		Button( cta.ctaPanel.gameObject, "MoreVR", cta.OnMoreVRBtn );
		Button( cta.ctaPanel.gameObject, "Facebook", cta.OnFacebookBtn );
		Button( cta.ctaPanel.gameObject, "Twitter", cta.OnTwitterBtn );
		Button( cta.ctaPanel.gameObject, "Signup", cta.OnSignupBtn );
		Child( cta.signupPanel.gameObject, "Name" ).AddComponent<UIInput>();
		Child( cta.signupPanel.gameObject, "Email" ).AddComponent<UIInput>();
		Button( cta.signupPanel.gameObject, "Back", cta.OnBackBtn );
		Button( cta.signupPanel.gameObject, "CompleteSignup", cta.OnCompleteSignupBtn );
		// Always on screen, for testers: opens the Facebook debug console.
		Button( null, "DebugConsole", () => cta.SetActivePanel( CTA.Panel.Facebook ) );
		Button( cta.dbgFBConsole, "Back", cta.OnBackBtn );
	}
}
