using UnityEngine;

// What MainMenu's gaze drives: started while looked at, reset when not, pressed once full.
public abstract class Gazeable : MonoBehaviour
{
	protected bool activeGaze;

	public abstract void StartGaze();

	public abstract void ResetGaze();

	public abstract bool IsFullGaze();
}
