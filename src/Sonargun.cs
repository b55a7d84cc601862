/*
 * Each frame looks up this tracked controller and gives a 700 microsecond haptic pulse on the
 * frame the trigger goes down.
 */
using UnityEngine;
using Valve.VR;

public class Sonargun : MonoBehaviour {

    SteamVR_TrackedObject trackedObject;
    SteamVR_Controller.Device device;

    // Use this for initialization
    void Start ()
    {
        trackedObject = GetComponent<SteamVR_TrackedObject>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        device = SteamVR_Controller.Input((int)trackedObject.index);

        // GetPressDown is true only on the first frame of a press, so holding the trigger pulses
        // once.
        if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
        {
            Debug.Log("Trigger Press");
            device.TriggerHapticPulse(700, EVRButtonId.k_EButton_Axis0);
        }
    }
}
