/*
 * Holds round state in static fields so other scripts can read RoundTime and State and call
 * CatchGhost; State 0 is playing, 1 is won and 2 is time up.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameState : MonoBehaviour
{
    public int startAmount = 25;
    private bool isTiming;
    public static int State;
    public static float RoundTime;
    public static int ghostsLeft;
    public Text catchText;

    void Start ()
    {
        ghostsLeft = startAmount;
        State = 0;
        isTiming = false;
        RoundTime = 0;
        StartTimer();
    }
	void Update ()
    {
        catchText.text = ghostsLeft.ToString();
        if (isTiming)   //Roundtime only starts counting after first blip
        {
            RoundTime += Time.deltaTime;

            if (RoundTime >= 300) { State = 2; }  //5 minute timer ; Timeup
        }

        // Reaching state 1 or 2 stops the clock, which freezes RoundTime, and this message is then
        // logged every frame.
        if      (State == 1) 
        {
            Debug.Log("CONGRATION! A WINNER IS YOU!");
            isTiming = false;
        }
        else if (State == 2)
        {
            Debug.Log("TIME UP, NUMBNUTS");
            isTiming = false;
        }
    }
    public static void CatchGhost ()
    {
        ghostsLeft--;

            // With the default startAmount of 25, the 25th catch sets the win state.
            if (ghostsLeft <= 0) { State = 1; }//Win state
    }
    public void StartTimer ()
    {
        isTiming = true;
        // Resets the clock to zero, so calling it again restarts the round time.
        RoundTime = 0;
    }
}
