/*
 * Collects the panel's Gazeable children in Awake, including inactive ones, and routes its two
 * buttons to MainMenu actions.
 */
using UnityEngine;

public class ExitPanel : MonoBehaviour
{
	protected Gazeable[] btns;

	public Gazeable[] Buttons { get { return btns; } }

	void Awake()
	{
		btns = gameObject.GetComponentsInChildren<Gazeable>( true );
	}

	public void OnPlayAgainBtn()
	{
		MainMenu.Instance.PlayMovie();
	}

	public void OnContinueBtn()
	{
		MainMenu.Instance.Load( "CTA" );
	}
}
