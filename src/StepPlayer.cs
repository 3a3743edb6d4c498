/*
 * Plays the walking sound through the shared music manager on each call.
 */
using UnityEngine;

public class StepPlayer : MonoBehaviour
{
    public void playStep()
    {
        MusicManager.instance.PlayWalking();        
    }
}
