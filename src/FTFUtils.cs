/*
 * Holds static VR helpers: one keeps one of two camera controllers and destroys the other, and one
 * places an object a set distance in front of the VR camera, turned horizontally.
 */
using UnityEngine;

public class FTFUtils
{
	public static bool IsGearVR()
	{
        return false;
	}

	public static void GearVR_CardboardSetup( GameObject gearVRCamController, GameObject cardboardCamController )
	{
		// IsGearVR returns false, so this always destroys gearVRCamController and activates
		// cardboardCamController.
		if ( IsGearVR() )
		{
		    gearVRCamController.SetActive(true);
            Object.Destroy( cardboardCamController );
		}
		else
		{
			Object.Destroy( gearVRCamController );
			cardboardCamController.SetActive(true);
		}
	}

	public static void PositionInFrontOfOVR( Transform trans, float distance )
	{
		Camera cam = VRCamMgr.Instance.GetOVRCamera();
		if ( null != cam )
		{
			Vector3 pos = cam.transform.forward * distance;
			// The object keeps its own height because the vertical offset is replaced by its
			// current height relative to the camera. For example, with the camera at y=1, the
			// object at y=3 and distance 9, the object moves along the horizontal part of the
			// camera's forward and stays at y=3.
			pos.y = trans.position.y - cam.transform.position.y;
			trans.position = cam.transform.position + pos;

			// The object's forward is set to the flattened direction from the camera to the
			// object, so it turns only about the vertical axis.
			Vector3 forward = cam.transform.position - trans.position;
			forward.y = 0f;
			trans.forward = -forward.normalized;
		}
	}
}
