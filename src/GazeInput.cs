/*
 * Casts a ray forward each physics step and remembers what it hit; Interact runs on an
 * Interactable-tagged object that differs from the previous hit.
 */
using UnityEngine;

public class GazeInput : MonoBehaviour {

    public GameObject selectedObj;
    public float sightLength = 100.0f;
	
	void FixedUpdate () {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, transform.forward);
        if (Physics.Raycast(ray, out hit, sightLength))
        {
            if (hit.transform.tag == "Interactable")
            {
                // The first hit never fires, since selectedObj starts null.
                if (selectedObj != null)
                {
                    if (selectedObj != hit.transform.gameObject)
                    {
                        hit.transform.GetComponent<GazeInteractable>().Interact();
                    }
                }
            }

            // Stored for any hit, tagged or not, so looking away and back triggers again.
            selectedObj = hit.transform.gameObject;
        }
    }
}
