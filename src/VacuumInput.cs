/*
 * While trigger Axis1 is held, each physics step buzzes the controller and casts a 100-unit ray
 * backward from spawnTransform, draining VacuumPower from the durability of a Ghost-tagged object
 * it hits.
 */
using Valve.VR;
using UnityEngine;

public class VacuumInput : MonoBehaviour
{
    public GameObject controllerObj;
    SteamVR_TrackedObject trackedObj;
    SteamVR_Controller.Device device;

    public Transform spawnTransform;

    EVRButtonId triggerButton = EVRButtonId.k_EButton_Axis1;

    public float VacuumPower = 1f;

    // Use this for initialization
    void Start ()
    {
    trackedObj = controllerObj.GetComponent<SteamVR_TrackedObject>();
    }
	
	void FixedUpdate ()
    {
        device = SteamVR_Controller.Input((int)trackedObj.index);
        // GetPress stays true while held, so suction repeats every FixedUpdate rather than once
        // per press.
        if (device.GetPress(triggerButton))
        {
            TriggerAction();
        }
    }

    public void TriggerAction()
    {
        RaycastHit hit;
        // The ray points opposite spawnTransform.forward, and only the first collider hit counts,
        // so anything in front shields the ghost.
        Ray ray = new Ray(spawnTransform.position, -spawnTransform.forward);
        device = SteamVR_Controller.Input((int)trackedObj.index);
        device.TriggerHapticPulse(1000, EVRButtonId.k_EButton_Axis0);
        if (Physics.Raycast(ray, out hit, 100f))
        {
            if (hit.transform.tag == "Ghost")
            {
                // Has no effect until the ghost has been revealed by Show.
                hit.transform.GetComponent<Ghost>().Suck(VacuumPower);
            }
        }
    }
}
