using UnityEngine;

public class MainMenu : MonoBehaviour
{
	// Degrees off the centre of view at which a button still counts as looked at.
	protected const float GAZE_ANGLE = 5f;
	// Camera forward below this height counts as looking down, about 30 degrees under level.
	protected const float LOOK_DOWN_Y = -0.5f;

	public enum Panel
	{
		Main,
		Gallery,
		Exit
	}

	public static MainMenu Instance;

	public GameObject mainPanel;
	public GalleryPanel galleryPanel;
	public ExitPanel exitPanel;

	protected Gazeable[] mainBtns;
	protected Panel activePanel;

	void Awake()
	{
		Instance = this;
		mainBtns = mainPanel.GetComponentsInChildren<Gazeable>( true );
	}

	void Start()
	{
		SetActivePanel( Panel.Main );
	}

	void Update()
	{
		Transform cam = VRCamMgr.Instance.GetOVRCamera().transform;
		Gazeable[] btns = mainBtns;
		if ( Panel.Gallery == activePanel )
		{
			btns = galleryPanel.Buttons;
			galleryPanel.EnableButtons( cam.forward.y < LOOK_DOWN_Y );
		}
		else if ( Panel.Exit == activePanel )
		{
			btns = exitPanel.Buttons;
		}

		foreach ( Gazeable btn in btns )
		{
			if ( btn.gameObject.activeInHierarchy && Vector3.Angle( cam.forward, btn.transform.position - cam.position ) < GAZE_ANGLE )
			{
				btn.StartGaze();
				if ( btn.IsFullGaze() )
				{
					btn.ResetGaze();
					btn.gameObject.SendMessage( "OnClick" );
				}
			}
			else
			{
				btn.ResetGaze();
			}
		}
	}

	public void SetActivePanel( Panel panel )
	{
		activePanel = panel;
		NGUITools.SetActive( mainPanel, Panel.Main == panel );
		NGUITools.SetActive( galleryPanel.gameObject, Panel.Gallery == panel );
		NGUITools.SetActive( exitPanel.gameObject, Panel.Exit == panel );

		if ( Panel.Gallery == panel )
		{
			galleryPanel.OnAboutToShow();
		}
	}

	// Returns when the movie is over, as the phone's full-screen player does.
	public void PlayMovie()
	{
		Handheld.PlayFullScreenMovie( "Movie.mp4" );
		SetActivePanel( Panel.Exit );
	}

	public void Load( string scene )
	{
		Application.LoadLevelAsync( scene );
	}
}
