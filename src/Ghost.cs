/*
 * A ghost starts with transparent child meshes, drifts forward at a random speed and is destroyed
 * after deathTimer seconds; once Show reveals it, Suck drains durability until Die removes it and
 * counts a catch.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
	Color initialColor;
	public float durability = 20.0f;
	public bool isSpotted;
	int moveSpeed;
	public float deathTimer = 5.0f;

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < GetComponentsInChildren<MeshRenderer>().Length; i++)
		{
			GetComponentsInChildren<MeshRenderer>()[i].material.color = new Color(1, 1, 1, 0);
		}
		// The int overload excludes the upper bound, so speed is 1 to 4 units per second.
		moveSpeed = Random.Range (1, 5);
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Translate (new Vector3 (0, 0, moveSpeed) * Time.deltaTime);

		deathTimer -= Time.deltaTime;
		// Expiring this way removes the ghost without calling GameState.CatchGhost.
		if (deathTimer <= 0f) { Destroy (this.gameObject); }
	}

	void OnCollisionStay (Collision coll)
	{
		Debug.Log ("OnCollisionStay() called.");

        if (coll.gameObject.tag == "Sonar")
        {
            Debug.Log("Picked up on Sonar.");
        }
    }
	public void Suck (float suckAmt)
	{	
        Debug.Log("Suck() called.");
        // Suction does nothing until the ghost is spotted.
        if (!isSpotted)
        {
            Debug.Log("Ghost is not spotted yet...");
            return;
        }
        else
        {
            Debug.Log("Being sucked!!!");
            // With durability 20 and a suck amount of 1, twenty calls kill the ghost.
            durability -= suckAmt;
            if (durability <= 0.0f)
            {
                Die();
            }
        }
	}

	public void Show ()
	{
        Debug.Log("Turning " + transform.GetChild(0).name + " on.");
		// Activates the first child, which must exist, and unlocks suction in Suck.
		transform.GetChild (0).gameObject.SetActive (true);
        isSpotted = true;
    }

	void Die ()
	{
		// Destroy takes effect at the end of the frame, so the catch below still gets counted.
		Destroy (gameObject);
		GameState.CatchGhost();
	}
}
