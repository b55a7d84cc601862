using UnityEngine;

/// <summary>
/// Has no behaviour; the remaining count lives in GameState.ghostsLeft.
/// </summary>
public class GhostCount : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
