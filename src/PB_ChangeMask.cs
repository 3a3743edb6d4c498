/*
 * When the mask-change animation state ends, clears its trigger and hands control back to the
 * player, so the world swap and movement resume.
 */
using UnityEngine;

public class PB_ChangeMask : StateMachineBehaviour
{

    private PlayerMovement playerMovement;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        playerMovement = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
        animator.ResetTrigger("ChangeMask");
        playerMovement.MaskCallback();
    }
}
