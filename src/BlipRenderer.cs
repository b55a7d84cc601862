/*
 * Hides every child mesh at start, then while a BlipBehavior's trigger overlaps, fades the meshes
 * in by the blip's age over its distance, locking them fully visible once that ratio passes 0.75.
 */
using UnityEngine;

public class BlipRenderer : MonoBehaviour {
    public bool spotted;
	// Use this for initialization
	void Start ()
	{
		// Alpha 0 keeps each child mesh invisible until a blip reaches it.
		for (int i = 0; i < GetComponentsInChildren<MeshRenderer>().Length; i++)
		{
			GetComponentsInChildren<MeshRenderer>()[i].material.color = new Color(1, 1, 1, 0);
		}
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    public void OnTriggerStay(Collider other)
    {
        Debug.Log("Trigger interscect");
        if (!spotted)
        {
            if((other.GetComponent<BlipBehavior>() != null))
            {
                // Example: a blip aged 1.5 s at 2 units gives alpha 0.75, not above the threshold;
                // at 1.6 s the ratio is 0.8 and the object is spotted.
                float distance = Mathf.Abs(Vector3.Distance(other.transform.position, this.transform.position));
                float age = other.GetComponent<BlipBehavior>().age;
                for (int i = 0; i < GetComponentsInChildren<MeshRenderer>().Length; i++)
                {
                    GetComponentsInChildren<MeshRenderer>()[i].material.color = new Color(1, 1, 1, age/distance);//red,green,blue,alpha
                }

				if ((age / distance) > 0.75)
                {
                    // Once set, the outer check skips every later blip, so the meshes stay opaque.
                    spotted = true;
                    for (int i = 0; i < GetComponentsInChildren<MeshRenderer>().Length; i++)
                    {
                        GetComponentsInChildren<MeshRenderer>()[i].material.color = new Color(1, 1, 1, 1f);//red,green,blue,alpha
                    }
                }
            }
        }
    }
}
