/*
 * A gaze button that animates in two phases while it is looked at. In the Pre phase, Update widens
 * gazeSubLg's scale and then moves its anchor over PRE_MODE_TIME, then plays the sprite animation
 * forward. In the Main phase, the main widgets are stretched with the animation's progress. A gaze
 * is full when the animation reaches its end. StartGaze and ResetGaze toggle the inherited
 * activeGaze, return to the Pre phase and play the start or stop sounds.
 */
using UnityEngine;

[RequireComponent( typeof( UISpriteAnimationPlus ) )]
public class GazeAnimButton : Gazeable
{
	// scale of sub widget that animates as user gazes (left hand side of main widget)
	protected const float MAIN_SUB_MULT = 1.8f;	// Note: if this gets too big, you could see the edges rather than blending nicely
	protected const float SUB_MIN_SCALE = 0.5f;	// could also configure this if needed, but this works nicely with various text
	protected const float SUB_MAX_SCALE = 1f;

	protected const float PRE_MODE_TIME = 0.4f;		// total time to get to full sub width
	protected const float PRE_STATE1_PERC = 0.6f;	// percentage of PRE_MODE_TIME before starting to animte width

	public AudioSource gazeStartAudio;
	public AudioSource gazeStoppedAudio;
	public GameObject gazeMainLg;
	public GameObject gazeMainSm;
	public GameObject gazeSubLg;
	public GameObject gazeSubSm;
	public bool fromLeft;

	protected enum AnimMode
	{
		Pre,
		Main
	};
	
	protected UIWidget subWidget;
	protected UISpriteAnimationPlus anim;
	protected float timer;
	protected AnimMode animMode;

    void Awake()
    {
        anim = GetComponent<UISpriteAnimationPlus>();
        // SetPreMode runs before subWidget is assigned, so its anchor reset is skipped on this
        // first call.
        SetPreMode();
        if ( null != gazeSubLg )
        {
        	subWidget = gazeSubLg.GetComponent<UIWidget>();
        }
    }

    void Update()
    {
        if ( activeGaze )
        {
        	if ( AnimMode.Pre == animMode )
        	{
        		UpdatePreMode();
        	}
        	else
        	{
	            SetScale( anim.playPercentage() );
	        }
        }
    }

    protected void UpdatePreMode()
    {
    	// With PRE_MODE_TIME 0.4 and PRE_STATE1_PERC 0.6, subPerc reaches 1 at 0.24 s, taking the
    	// scale from 0.5 to 1. The anchor stage then runs from 0.24 s to 0.4 s.
    	float perc = Mathf.Min( 1f, timer / PRE_MODE_TIME );

    	// Scale main panel
    	float subPerc = Mathf.Min( 1f, perc / PRE_STATE1_PERC );
    	if ( null != gazeSubLg )
    	{
			Vector3 scale = gazeSubLg.transform.localScale;
    		scale.x = SUB_MIN_SCALE + subPerc * (SUB_MAX_SCALE - SUB_MIN_SCALE);
    		gazeSubLg.transform.localScale = scale;
    	}

    	// Adjust sub panel
    	if ( null != subWidget && perc > PRE_STATE1_PERC )
    	{
    		// Maps perc from 0.6–1 onto 0–1, so perc 0.8 gives 0.5. The moving anchor is set to
    		// that fraction of the opposite anchor's offset, rounded to the nearest integer.
    		float subWidthPerc = (perc - PRE_STATE1_PERC)/(1f-PRE_STATE1_PERC);
    		if ( fromLeft )
    		{
				subWidget.rightAnchor.absolute = Mathf.FloorToInt( subWidget.leftAnchor.absolute * subWidthPerc + 0.5f );
    		}
    		else
    		{
				subWidget.leftAnchor.absolute = Mathf.FloorToInt( subWidget.rightAnchor.absolute * subWidthPerc + 0.5f );
    		}
    	}

    	// perc was computed before this increment, so the switch to Main happens on the first
    	// frame whose starting timer has reached PRE_MODE_TIME.
    	timer += Time.deltaTime;
    	if ( perc >= 1f )
    	{
    		animMode = AnimMode.Main;
    		// PlayForward runs once, at the switch; from then on, Update follows the animation's
    		// progress.
    		anim.PlayForward();
    	}
    }

    protected void SetScale( float scale )
    {
   		// The value is clamped to 0..1. gazeMainSm grows MAIN_SUB_MULT times faster and caps at 1,
   		// so progress 0.5 gives scales of 0.5 and 0.9.
   		scale = Mathf.Max( 0f, Mathf.Min( 1f, scale ) );

    	if ( null != gazeMainLg )
    	{
			Vector3 scl = gazeMainLg.transform.localScale;
    		scl.x = scale;
    		gazeMainLg.transform.localScale = scl;
    	}

    	if ( null != gazeMainSm )
    	{
			Vector3 scl = gazeMainSm.transform.localScale;
    		scl.x = Mathf.Min(1f, scale * MAIN_SUB_MULT);
    		gazeMainSm.transform.localScale = scl;
    	}
    }

    protected void SetPreMode()
    {
    	animMode = AnimMode.Pre;
    	timer = 0f;

    	// Scale main panel
    	if ( null != gazeSubLg )
    	{
			Vector3 scl = gazeSubLg.transform.localScale;
    		scl.x = SUB_MIN_SCALE;
    		gazeSubLg.transform.localScale = scl;
    	}

    	// Adjust sub panel
    	if ( null != subWidget )
    	{
    		if ( fromLeft )
    		{
				subWidget.rightAnchor.absolute = 0;
    		}
    		else
    		{
				subWidget.leftAnchor.absolute = 0;
    		}
    	}
    }

	public override bool IsFullGaze()
    {
		// A full gaze depends only on the sprite animation reaching its end, not on the timer.
		return anim.IsAtEnd();
	}

    public override void ResetGaze()
    {
		// The reverse, the sounds and the Pre reset happen only if a gaze was active, but the main
		// widgets are zeroed on every call.
		if ( activeGaze )
	    {
	        anim.PlayReverse();
	        activeGaze = false;
	        SetPreMode();

	        if ( null != gazeStoppedAudio )
	        {
	            gazeStoppedAudio.Play();
	        }

	        if ( null != gazeStartAudio )
	        {
	            gazeStartAudio.Stop();
	        }
	    }

        SetScale( 0f );
    }

    public override void StartGaze()
    {
		// Calls made while a gaze is already active are ignored, so neither the Pre timer nor the
		// start sound restarts.
		if ( !activeGaze )
		{
			SetPreMode();
			activeGaze = true;

			if ( null != gazeStartAudio )
			{
				gazeStartAudio.Play();
			}
		}
	}
}
