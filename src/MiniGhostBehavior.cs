/*
 * Replays "Take 001" from its start each time 0.917 seconds of round time pass, so it loops with
 * GameState.RoundTime and halts when that clock stops.
 */
using UnityEngine;

public class MiniGhostBehavior : MonoBehaviour
{
	public float animationStart;
	public float animationDuration;


	// Use this for initialization
	void Start ()
	{
		animationStart = 0.0f;
		animationDuration = 0.917f;
		this.GetComponent<Animator> ().Play ("Take 001", 0, 0.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The first replay comes at RoundTime 0.917, since animationStart begins at 0.
		if (GameState.RoundTime >= animationStart + animationDuration) {
			resetAnim ();
		}
	}

	public void resetAnim ()
	{
		animationStart = GameState.RoundTime;
		animationDuration = 0.917f;
		this.GetComponent<Animator> ().Play ("Take 001", 0, 0.0f);
	}
}
