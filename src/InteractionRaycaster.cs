/*
 * Every frame, when this object has no SteamVR_TrackedObject, casts an unlimited-length ray
 * forward against layer 8 and calls Interact on whatever it hits.
 */
using UnityEngine;

public class InteractionRaycaster : MonoBehaviour {

    SteamVR_TrackedObject trackedObject;
    SteamVR_TrackedController controller;
    SteamVR_Controller.Device device;


    public ushort pulseDuration = 700;
	// Use this for initialization
	void Start () {
        trackedObject = GetComponent<SteamVR_TrackedObject>();
    }
	
	// Update is called once per frame
	void Update () {
        Gaze();
    }

    void Gaze ()
    {
        if (trackedObject == null)
        {
            Raycast();
        }
    }
    void Raycast ()
    {
        RaycastHit hit;

    // Only bit 8 is set, so colliders on other layers are ignored.
    int layerMask = 1 << 8;
        if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, layerMask))
        {
            // Runs every frame the ray stays on the object, not just on the first hit.
            hit.collider.GetComponent<GazeInteractable>().Interact();
        }
    }

}
