using UnityEngine;

// Holds the VR camera rigs. Kept across scene loads, until the CTA screen shuts it down.
public class VRCamMgr : MonoBehaviour
{
	public static VRCamMgr Instance;

	public GameObject gearVRCamController;
	public GameObject cardboardCamController;

	protected Camera cam;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad( gameObject );
		FTFUtils.GearVR_CardboardSetup( gearVRCamController, cardboardCamController );
		cam = ( FTFUtils.IsGearVR() ? gearVRCamController : cardboardCamController ).GetComponent<Camera>();
	}

	public Camera GetOVRCamera()
	{
		return cam;
	}

	public void AttachToVRCam( GameObject go )
	{
		go.transform.parent = cam.transform;
	}

	public void Shutdown()
	{
		Destroy( gameObject );
		Instance = null;
	}
}
