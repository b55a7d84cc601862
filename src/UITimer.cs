/*
 * Shows the time left as minutes and seconds and sets GameState.State to 2 once it runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITimer : MonoBehaviour
{
    public int remainingTime;
    public int timeLimit;

    void Update ()
    {
        // Example: timeLimit 300 and RoundTime 59.6 give 240 after truncation, shown as "4:00".
        remainingTime = (int)(timeLimit - GameState.RoundTime);
        int minutes = remainingTime / 60;
        int seconds = remainingTime % 60;
        // Pads single-digit seconds, so 65 shows as "1:05".
        if (seconds < 10)
        {
            GetComponent<Text>().text = minutes + ":0" + seconds;
        }
        else
        {
            GetComponent<Text>().text = minutes + ":" + seconds;
        }
        if (remainingTime <= 0)
        {
            GameState.State = 2;
        }
    }
}
