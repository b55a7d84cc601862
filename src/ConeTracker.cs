using UnityEngine;

public class ConeTracker : MonoBehaviour
{
	public static GameObject[] ghosts;
	int indexer;
	// Use this for initialization
	void Start ()
	{
		indexer = 0;
		// Room for ten entries at first; indexer only grows, so each ghost collision takes the next slot.
		ghosts = new GameObject[10];
	}
	
	void OnCollisionEnter (Collision c)
	{
		Debug.Log ("collision detected");
		if (c.gameObject.CompareTag ("Ghost")) {
			Debug.Log ("Ghost added to list");
			if (indexer == ghosts.Length) System.Array.Resize (ref ghosts, indexer * 2);
			ghosts [indexer] = c.gameObject;
			indexer++;
		}
	}

	void OnCollisionExit (Collision c)
	{
		Debug.Log ("end collision");
		if (c.gameObject.GetComponent<Ghost>() != null) {
			for (int i = 0; i < indexer; i++) {
				if (c.gameObject == ghosts [i]) {
					Debug.Log ("Ghost removed from list");
					ghosts [i] = new GameObject ();
				}
			}
		}
	}
}
