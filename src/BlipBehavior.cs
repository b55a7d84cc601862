using UnityEngine;

public class BlipBehavior : MonoBehaviour
{
    private float birth;
    public float age;//in seconds
	public float growspeed;//realative growth
    // Use this for initialization
	void Start ()
	{
        // Age follows round time, so a blip stops growing and never expires while the round timer
        // is stopped.
        birth = GameState.RoundTime;
        age = 0f;
		// Volume falls as one over distance, e.g. 4 units gives 0.25.
		GetComponent<AudioSource>().volume = (1f/Mathf.Abs(Vector3.Distance(transform.position,FindObjectOfType<AudioListener>().transform.position)));
        GetComponent<AudioSource>().Play();
		GetComponent<Rigidbody>().AddForce(transform.forward*10f, ForceMode.Force );//10 is just a number so it will travel
    }
	
	// Update is called once per frame
	void Update ()
    {
        age = GameState.RoundTime - birth;
        Debug.Log ("Blip In World");
		GetComponent<SphereCollider>().radius = age*growspeed*1.5f;
		GetComponent<Light> ().range = age * growspeed;
		if (age > 2f) 
		{
			Destroy (gameObject);
		}
    }
}
