/*
 * Fires a sonar pulse on each controller trigger click: it enables the sonar mesh collider for a
 * while, reveals each active ghost under ghostParent whose collider bounds overlap it, and buzzes
 * the controller. Overlapping pulses share one collider through a count, so it turns off only
 * after the last pulse ends.
 */
using UnityEngine;
using Valve.VR;
using System.Collections;

public class SonarInput : MonoBehaviour
{
    public GameObject controllerObj;

    SteamVR_TrackedObject trackedObj;
    SteamVR_Controller.Device device;
    SteamVR_TrackedController controller;

    public Transform spawnTransform;
    public Transform ghostParent;
    public float activeTime = 3.0f;
    int activePulses;

	// Use this for initialization
	void Start ()
    {
        controller = controllerObj.GetComponent<SteamVR_TrackedController>();
        // Each trigger click on the controller reaches TriggerAction through this handler.
        controller.TriggerClicked += TriggerPressed;
        trackedObj = controllerObj.GetComponent<SteamVR_TrackedObject>();
    }

    void TriggerPressed(object sender, ClickedEventArgs e)
    {
        TriggerAction();
    }

    public void TriggerAction()
    {
        Debug.Log("TriggerAction() called.");

        // StartCoroutine runs ActivateSonar up to its first yield before returning, so the
        // collider is already enabled for the bounds checks below.
        StartCoroutine (ActivateSonar());

        // Covers direct children of ghostParent only; a capsule collider is checked first, and a
        // sphere collider only when no capsule is present.
        foreach(Transform child in ghostParent)
        {
            if (child.gameObject.active)
            {
                if(child.GetComponent<CapsuleCollider>() != null)
                {
                    
                    Debug.Log("CapsuleCollider detected for " + child.name);
                    // Bounds are axis-aligned boxes, so this is a coarse overlap test rather than
                    // an exact shape check.
                    if (spawnTransform.GetComponent<MeshCollider>().bounds.Intersects(child.GetComponent<CapsuleCollider>().bounds))
                    {
                        child.GetComponent<Ghost>().Show();
                    }
                }
                else if (child.GetComponent<SphereCollider>() != null)
                {

                    Debug.Log("SphereCollider detected for " + child.name);
                    if (spawnTransform.GetComponent<MeshCollider>().bounds.Intersects(child.GetComponent<SphereCollider>().bounds))
                    {
                        child.GetComponent<Ghost>().Show();
                    }
                }
            }
            
        }
        device = SteamVR_Controller.Input((int)trackedObj.index);
        // 3000 microseconds of vibration on the same controller.
        device.TriggerHapticPulse(3000, EVRButtonId.k_EButton_Axis0);
    }

    public IEnumerator ActivateSonar()
    {
        activePulses++;
        spawnTransform.GetComponent<MeshCollider>().enabled = true;
        float timeLeft = activeTime;
        // Time.deltaTime is subtracted once per frame, so the loop lasts about activeTime seconds.
        while (timeLeft >= 0)
        {
            timeLeft -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
        // Example: with activeTime 3, pulses at 0 s and 1 s end near 3 s and 4 s; the first only
        // drops the count to 1, and the second disables the collider.
        if (--activePulses == 0) spawnTransform.GetComponent<MeshCollider>().enabled = false;
    }
}
