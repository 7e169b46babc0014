/*
 * Shows gallery views on a left and a right background renderer, crossfading between textures
 * loaded from Resources by index. OnAboutToShow fades the panel in and crossfades to the view
 * chosen by SetPendingView. The view buttons start further crossfades. OnBackBtn blends back to
 * the texture captured on show and then returns MainMenu to its main panel. The fading flag keeps
 * crossfades from overlapping, currIdx tracks the current view, and landing on view 0 pulses a
 * look-up arrow hint twice.
 */
using UnityEngine;
using System.Collections;

public class GalleryPanel : MonoBehaviour
{
	protected const float CROSSFADE_TIME = 0.7f;

	public enum View
	{
		WestLobby,
		EastLobby,
		SimulatorLab,
		HumanPerformanceCenter,
		Terrace,
		Restaurant356
	}

	public Renderer bkgndLeft;
	public Renderer bkgndRight;
	public GameObject buttonContainer;
	public GameObject lookUpArrows;

	protected Gazeable[] btns;
	protected Texture2D origTex;
	protected Texture2D currTex;
	protected bool fading = false;
	protected int currIdx = 0;
	/// <summary>
	/// Indexed by ViewToInt, so this order must match the View enum, index 0 to 5.
	/// </summary>
	protected string[] names = new string[] { "3DH_MainLobby", "3DH_Museum", "3DH_GameRoom", "3DH_Gym", "3DH_RoofDeck", "3DH_DiningRoom" };
	protected bool buttonsWereEnabled;
	protected bool initArrows;
	protected GameObject rotationRoot;

	public Gazeable[] Buttons { get { return btns; } }

	void Awake()
	{
		btns = gameObject.GetComponentsInChildren<Gazeable>( true );
	}

	/// <summary>
	/// Maps each View to its slot in names; any other value falls back to 0.
	/// </summary>
	protected int ViewToInt( View view )
	{
		int intView = 0;
		switch ( view )
		{
			case View.WestLobby:				intView = 0;	break;
			case View.EastLobby:				intView = 1;	break;
			case View.SimulatorLab:				intView = 2;	break;
			case View.HumanPerformanceCenter:	intView = 3;	break;
			case View.Terrace:					intView = 4;	break;
			case View.Restaurant356:			intView = 5;	break;
			default:							intView = 0;	break;
		}

		return intView;
	}

	public void SetPendingView( View view )
	{
		currIdx = ViewToInt( view );
	}

	// NOTE: This goes hand-in-hand with the SetPendingView( View view )
	// functionality.  If menu content is modified, or
	// SetPendingView is called before the sceen is loaded,
	// then need to change code here.
	public void OnAboutToShow()
	{
		// Captures the left background's current texture so FadeToOrig can return to it.
		origTex = bkgndLeft.material.mainTexture as Texture2D;
		fading = false;

		NGUITools.SetActive( buttonContainer, false );
		buttonsWereEnabled = false;

		// This stuff only needs to happen once
		if ( !initArrows )
		{
			// The arrows are placed 9 units in front of the VR camera and attached to it only on
			// the first show; later shows only hide them.
			initArrows = true;
			FTFUtils.PositionInFrontOfOVR( lookUpArrows.transform, 9f );
			VRCamMgr.Instance.AttachToVRCam( lookUpArrows );
			lookUpArrows.transform.localRotation = Quaternion.identity;
		}

		lookUpArrows.SetActive( false );

		TweenAlpha tw = TweenAlpha.Begin( gameObject, CROSSFADE_TIME, 1f );
		tw.from = 0f;
		tw.method = UITweener.Method.EaseInOut;
		tw.PlayForward();

		int newIdx = currIdx;
		// Setting currIdx to -1 means Crossfade's same-index check cannot skip this first fade,
		// even when the pending view equals the last one shown.
		currIdx = -1;
		StartCoroutine( Crossfade( newIdx ) );
	}

	protected IEnumerator Crossfade( int toIdx )
	{
		// A request made during a fade is dropped, not queued; so is a request for the view
		// already shown.
		if ( fading || currIdx == toIdx )
		{
			yield break;
		}

		fading = true;
		currIdx = toIdx;

		ResourceRequest req = Resources.LoadAsync<Texture2D>( names[toIdx] );
		// currIdx is already updated while this load is pending, so requests for the same view are
		// ignored until it finishes.
		yield return req;

		currTex = req.asset as Texture2D;

		// The new texture goes in as _CrossTex, and _Blend climbs from 0 to 1 over CROSSFADE_TIME.
		// At 60 fps, for example, each frame adds about 0.024.
		bkgndLeft.material.SetTexture( "_CrossTex", currTex );
		bkgndRight.material.SetTexture( "_CrossTex", currTex );
		float timer = 0f;
		while ( timer < CROSSFADE_TIME )
		{
			timer += Time.deltaTime;
			float perc = Mathf.Min( 1f, timer / CROSSFADE_TIME );
			bkgndLeft.material.SetFloat( "_Blend", perc );
			bkgndRight.material.SetFloat( "_Blend", perc );
			yield return null;
		}
		fading = false;

		// The new texture becomes the main texture and _Blend is reset to 0, so the next crossfade
		// starts from this texture.
		bkgndLeft.material.mainTexture = currTex;
		bkgndLeft.material.SetFloat( "_Blend", 0f );
		
		bkgndRight.material.mainTexture = currTex;
		bkgndRight.material.SetFloat( "_Blend", 0f );

		// Only view 0 triggers the look-up arrow hint.
		if ( 0 == currIdx )
		{
			StartCoroutine( HandleLookArrows() );
		}
	}

	/// <summary>
	/// Runs two cycles, each a 0.9 s fade-in and a 0.9 s fade-out. Squaring the fraction makes
	/// alpha rise slowly at first; halfway through a fade-in it is 0.25.
	/// </summary>
	protected IEnumerator HandleLookArrows()
	{
		lookUpArrows.SetActive( true );

		int remainingLoops = 2;
		float loopTime = 0.9f;
		float timer = 0f;
		while ( remainingLoops > 0 )
		{
			// Fade in
			timer = 0f;
			while ( timer < loopTime )
			{
				timer += Time.deltaTime;
				float perc = Mathf.Min( 1f, timer / loopTime );
				lookUpArrows.renderer.material.SetFloat( "_Alpha", perc * perc );
				yield return null;
			}

			// Fade out
			timer = 0f;
			while ( timer < loopTime )
			{
				timer += Time.deltaTime;
				float perc = Mathf.Min( 1f, timer / loopTime );
				lookUpArrows.renderer.material.SetFloat( "_Alpha", (1 - perc) * (1 - perc) );
				yield return null;
			}

			remainingLoops--;
			yield return null;
		}

		lookUpArrows.SetActive( false );
	}

	protected IEnumerator FadeToOrig()
    {
		// Puts origTex back as the main texture with currTex as _CrossTex at full blend, then
		// drops _Blend to 0 while the panel's alpha tweens out.
		bkgndLeft.material.mainTexture = origTex;
		bkgndLeft.material.SetTexture( "_CrossTex", currTex );
		bkgndLeft.material.SetFloat( "_Blend", 1f );

		bkgndRight.material.mainTexture = origTex;
		bkgndRight.material.SetTexture( "_CrossTex", currTex );
		bkgndRight.material.SetFloat( "_Blend", 1f );
		yield return null;

		TweenAlpha ta = TweenAlpha.Begin( gameObject, CROSSFADE_TIME, 0f );
		ta.from = 1f;
		ta.method = UITweener.Method.EaseInOut;
		ta.PlayForward();

		float timer = 0f;
		while ( timer < CROSSFADE_TIME )
		{
			timer += Time.deltaTime;
			float perc = Mathf.Min( 1f, timer / CROSSFADE_TIME );
			bkgndLeft.material.SetFloat( "_Blend", 1f - perc );
			bkgndRight.material.SetFloat( "_Blend", 1f - perc );
			yield return null;
		}

		bkgndLeft.material.SetTexture( "_CrossTex", null );
		bkgndRight.material.SetTexture( "_CrossTex", null );

		origTex = null;
		currTex = null;

		MainMenu.Instance.SetActivePanel( MainMenu.Panel.Main );
		lookUpArrows.SetActive( false );
	}

	public void EnableButtons( bool enable )
	{
		// Acts only on a change, so calling again with the same value does not restart the tween.
		if ( enable != buttonsWereEnabled )
		{
			buttonsWereEnabled = enable;

			if ( enable )
			{
				NGUITools.SetActive( buttonContainer, true );
			}

			TweenAlpha ta = TweenAlpha.Begin( buttonContainer, 0.6f, enable ? 1f : 0f );
			// This is read before the tween plays. The container is moved 2.5 units in front of
			// the camera only when it is shown from mostly transparent: alpha 0 qualifies, but
			// alpha 0.8 in the middle of a fade-out does not, so a still-visible set does not
			// jump.
			bool needsReposition = enable && ta.value <= 0.5f;
			ta.method = UITweener.Method.EaseInOut;
			ta.PlayForward();

			if ( needsReposition )
			{
				FTFUtils.PositionInFrontOfOVR( buttonContainer.transform, 2.5f );
			}
		}
	}

	public void OnBackBtn()
    {
		// Back is ignored while a crossfade is running.
		if ( !fading )
		{
	    	StartCoroutine( FadeToOrig() );
    	}
    }

	public void OnWestLobbyBtn()
	{
		// Each view button requests a crossfade to its view; Crossfade decides whether the request
		// is dropped.
		StartCoroutine( Crossfade( ViewToInt( View.WestLobby ) ) );
	}

	public void OnEastLobbyBtn()
	{
		StartCoroutine( Crossfade( ViewToInt( View.EastLobby ) ) );
	}

	public void OnSimulatorLabBtn()
	{
		StartCoroutine( Crossfade( ViewToInt( View.SimulatorLab ) ) );
	}

	public void OnHumanPerformanceCenterBtn()
	{
		StartCoroutine( Crossfade( ViewToInt( View.HumanPerformanceCenter ) ) );
	}

	public void OnTerraceBtn()
	{
		StartCoroutine( Crossfade( ViewToInt( View.Terrace ) ) );
	}

	public void OnRestaurant356Btn()
	{
		StartCoroutine( Crossfade( ViewToInt( View.Restaurant356 ) ) );
	}
}
