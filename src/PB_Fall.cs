/*
 * Plays a fall sound when the fall animation state starts, and clears the fall trigger and
 * respawns the player when it ends.
 */
using UnityEngine;

public class PB_Fall : StateMachineBehaviour
{
    private PlayerMovement playerMovement;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (MusicManager.instance != null)
        {
            MusicManager.instance.PlayFall();
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        // The player is looked up by tag on every exit, not cached.
        animator.ResetTrigger("HasFallen");
        playerMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        playerMovement.Respawn();
    }
}
