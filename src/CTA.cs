/*
 * Switches the call-to-action screen among its panels, opens a Twitter compose link, loads the
 * startup scene, and runs a chain of FB calls that ends in FB.Feed with a fixed message. Start
 * shuts down the VR camera manager and forces the CTA panel on. The facebookBusy and loading flags
 * are shared by the handlers. While either flag is set, the guarded buttons return without acting.
 * facebookBusy is cleared again in FBInitComplete, FBLoginComplete and FBCallback.
 */
using UnityEngine;
using System;
using System.Collections;

public class CTA : MonoBehaviour
{
	public enum Panel
	{
		CTA,
		Facebook,
		Twitter,
		Signup
	}

	public UIPanel ctaPanel;
	public UIPanel facebookPanel;
	public UIPanel twitterPanel;
	public OrderPanel signupPanel;
	public GameObject dbgFBConsole;

	protected bool facebookInit;
    protected bool facebookBusy;
    protected Panel activePanel;
    protected bool loading;

	// Use this for initialization
	void Start ()
	{
		// make sure any cardboard cameras are shut down coming in here
		if ( null != VRCamMgr.Instance )
		{
			VRCamMgr.Instance.Shutdown();
		}

		// The force flag matters here: activePanel starts at its default, Panel.CTA, so the
		// unforced overload would see no change and leave every panel in its scene state.
		SetActivePanel( Panel.CTA, true );
	}

	public void SetActivePanel( Panel panel )
	{
		SetActivePanel( panel, false );
	}

	protected void SetActivePanel( Panel panel, bool force )
	{
		// Unless forced, nothing happens when the requested panel is already active, so repeated
		// presses do not re-run OnPanelWillAppear.
		if ( force || panel != activePanel )
		{
			activePanel = panel;
			NGUITools.SetActive( ctaPanel.gameObject, panel == Panel.CTA );
			// The Facebook panel object is hidden for every value of panel; choosing
			// Panel.Facebook shows only the debug console below.
			NGUITools.SetActive( facebookPanel.gameObject, false );
			NGUITools.SetActive( twitterPanel.gameObject, panel == Panel.Twitter );
			NGUITools.SetActive( signupPanel.gameObject, panel == Panel.Signup );

			if ( activePanel == Panel.Signup )
			{
				// Runs after the signup object has been activated and hands it this component.
				signupPanel.OnPanelWillAppear( this );
			}

			dbgFBConsole.SetActive( activePanel == Panel.Facebook );
		}
	}

	public void LoadStartup()
	{
		StartCoroutine( LoadStartupScene() );
	}

	IEnumerator LoadStartupScene()
    {
    	// A request is ignored while a load is underway or an FB call is pending. loading is set
    	// before the load starts and is not cleared in this component, so each instance begins at
    	// most one load.
    	if ( !loading && !facebookBusy )
    	{
    		loading = true;
    	    AsyncOperation async = Application.LoadLevelAsync( "Startup_Cardboard" );
			yield return async;
		}
    }

    public void OnMoreVRBtn()
    {
    	LoadStartup();
    }

	public void OnFacebookBtn()
	{
		if ( facebookBusy || loading )
		{
			return;
		}

		// The first accepted press only calls FB.Init. FBInitComplete then continues to login or
		// posting, so that one press can end in a post. Later presses skip the init step.
		if ( !facebookInit )
		{
			facebookInit = true;
            // Set before FB.Init so the guarded handlers ignore input until FBInitComplete clears
            // it.
            facebookBusy = true;
			FB.Init( FBInitComplete );
		}
		else
		{
			if ( !FB.IsLoggedIn )
			{
				// FBLoginComplete posts only if FB.IsLoggedIn is true afterwards.
				FB.Login( "publish_actions", FBLoginComplete );
			}
			else
			{
				FacebookPost();
			}
		}
	}

	/// <summary>
	/// This is the last callback of the post chain. It clears the busy flag whatever the outcome,
	/// then logs the error if there is one, otherwise the response text, otherwise an
	/// empty-response note.
	/// </summary>
	protected void FBCallback( FBResult result )
    {
    	facebookBusy = false;
    	if ( !String.IsNullOrEmpty( result.Error ) )
    	{
    		Debug.Log( "Error Response:\n" + result.Error );
    	}
    	else if ( !String.IsNullOrEmpty( result.Text ) )
    	{
    		Debug.Log( "Success Response:\n" + result.Text );
    	}
    	else
    	{
    		Debug.Log( "Empty Response\n" );
    	}
    }

    protected void FacebookPost()
    {
		string toID = String.Empty;
	    string link = "http://www.snackbrand.example/";
	    string linkName = "Snackbrand VR";
	    string linkCaption = "For Google Cardboard";
	    string linkDesc = "Just saw this awesome Snack Lab virtual reality video! You guys have to download this app and check it out! http://play.google.com/store/apps/details?id=com.examplebrand.vrapp";
	    string picture = String.Empty;
	    string mediaSource = String.Empty;
	    string actionName = String.Empty;
	    string actionLink = String.Empty;
	    string reference = String.Empty;

		// Holds off the guarded buttons until FBCallback runs.
		facebookBusy = true;
	    FB.Feed(toID, link, linkName, linkCaption, linkDesc, picture, mediaSource, actionName, actionLink, reference, null, FBCallback);
    }

	/// <summary>
	/// If FB.IsLoggedIn is still false, nothing is posted. The busy flag is cleared either way, so
	/// the buttons respond again.
	/// </summary>
	protected void FBLoginComplete( FBResult result )
    {
    	facebookBusy = false;
    	if ( FB.IsLoggedIn )
    	{
    		FacebookPost();
    	}
    }

    /// <summary>
    /// This callback runs for the FB.Init call on the first press. With an existing login it posts
    /// at once; otherwise it calls FB.Login with an empty permission string, and FBLoginComplete
    /// continues from there.
    /// </summary>
    public void FBInitComplete()
    {
    	facebookBusy = false;
    	if (!FB.IsLoggedIn)
    	{
			FB.Login(string.Empty, FBLoginComplete);
    	}
    	else
    	{
    		FacebookPost();
    	}
    }

	public void OnTwitterBtn()
	{
		if ( facebookBusy || loading )
		{
			return;
		}

		// The text and the language are escaped separately and appended as query parameters. No FB
		// state is touched here.
		Application.OpenURL( "https://twitter.com/intent/tweet?text=" + WWW.EscapeURL("Just saw a great #SnackLab #VR video! Download this app & check it out! http://play.google.com/store/apps/details?id=com.examplebrand.vrapp") + "&lang=" + WWW.EscapeURL("en"));
	}

	public void OnSignupBtn()
	{
		if ( facebookBusy || loading )
		{
			return;
		}

		SetActivePanel( Panel.Signup );
	}

	public void OnBackBtn()
	{
		if ( facebookBusy || loading )
		{
			return;
		}

		SetActivePanel( Panel.CTA );
	}

	public void OnCompleteSignupBtn()
	{
		if ( facebookBusy || loading )
		{
			return;
		}

		// Completing signup just returns to the CTA panel through OnBackBtn, which repeats the
		// same guard.
		OnBackBtn();
	}
}
