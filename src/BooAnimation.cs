using UnityEngine;

public class BooAnimation : MonoBehaviour {

    public Animation ghostmove;

	// Use this for initialization
	void Start () {
        // Plays the clip named take1 once; the name must match.
        GetComponent<Animation>().Play("take1");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
