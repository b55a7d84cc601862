/*
 * Logs interactions with this object, optionally naming the sender.
 */
using UnityEngine;

public class GazeInteractable : MonoBehaviour {

    public void Interact ()
    {
        Debug.Log(this.name + " was interacted with.");
    }
    /// <summary>
    /// Same as Interact() but also reports who triggered it.
    /// </summary>
    public void Interact(string sender)
    {
        Debug.Log(this.name + " was interacted with by " + sender +".");
    }
}
