using UnityEngine;

// The sign-up form of the CTA screen.
public class OrderPanel : MonoBehaviour
{
	public void OnPanelWillAppear( CTA cta )
	{
		// Each showing starts with an empty form.
		foreach ( UIInput input in gameObject.GetComponentsInChildren<UIInput>( true ) )
		{
			input.value = string.Empty;
		}
	}
}
