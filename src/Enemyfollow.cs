using System.Collections;
using System.Collections.Generic;
using Torrotro.Scenes;
using UnityEngine;

//This script makes the ghost enemy chase the player when the reality changes CURSED

public class Enemyfollow : MonoBehaviour
{
    public Vector3 spawn;

    /// <summary>
    /// Only chase is read, by the loop, and masterchase and tig are only ever written.
    /// </summary>
    int chase = 0;
    int masterchase = 0;
    int tig = 0;

    Transform target;
    Animator animator;

    float distance;


    // Start is called before the first frame update
    void Start()
    {
        // The ghost persists across scene loads, so its spawn must be in world space.
        DontDestroyOnLoad(this);

        GameManager.instance.changeReality.AddListener(Transformar);

        animator = GetComponentInChildren<Animator>();
        // The target is the tagged player found once at start.
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    private void PlayGhostStep()
    {
        if (MusicManager.instance != null)
        {
            MusicManager.instance.PlayGhostMove();
        }
    }

    IEnumerator ChasePlayer()
    {
        Vector3 hori = Vector3.right;   // Horizontal direction
        Vector3 verti = Vector3.up;  // Vertical direction
        float moveduration = 2f;
        float TimeElapsed = 0f;
        // The ghost snaps back to spawn when it starts a chase 7 or more units away.
        distance = Vector3.Magnitude(spawn - transform.position);        // how far the ghost is from the spawn point 
        if (distance >= 7.0f)
        {
            transform.position = spawn;    // if the ghost is 7 or more units away from the spawn, bring it back to the spawn
        }

        // The loop checks chase between steps, and a switch to Normal stops a step in progress.
        while (chase == 1)
        {
            // Measured before each step, so a player who goes far from spawn ends the chase.
            float targetDistance = Vector3.Magnitude(target.position - spawn);
            if (targetDistance > 7.0f)
            {
                transform.position = spawn;
                chase = 0;
                yield break;
            }
            distance = Vector3.Magnitude(spawn - transform.position);
            Vector3 targetpos = target.position; // He uses the current position of the player to calculate everything instead of constantly updatings
            float distx = Vector3.Dot(hori, transform.position - targetpos);                // horizontal distance from the player
            float disty = Vector3.Dot(verti, transform.position - targetpos);               // vertical distance from the player
            distance = Vector3.Magnitude(targetpos - transform.position);
            float distaux, distauy;
            
            // Calculation of the distances
            if (distx < 0)
            {
                // Absolute values, so the larger axis gap decides the move direction, for example
                // a gap of (-3, 1) gives a step in +x.
                distaux = distx * (-1); 
            }
            else
            {
                distaux = distx;       
            }

            if (disty < 0)
            {
                distauy = disty * (-1);
            }
            else
            {
                distauy = disty;
            }
            
            // This fixes the problem that the ghost enemy had that wasnt able to move sometimes
            if (distaux > distauy) // horizontal movement
            {
                if (distx < 0)
                {
                    TimeElapsed = 0f;
                    // Each step covers 2 units over about 2 seconds and then snaps to the exact
                    // target.
                    Vector3 objective = transform.position + hori * 2;
                    PlayGhostStep();
                    animator.SetFloat("DirH", 1f);
                    animator.SetFloat("DirV", 0f);

                    while (TimeElapsed < moveduration)
                    {
                        // Lerp from the moving current position eases the motion, and the final
                        // assignment corrects the remainder.
                        transform.position = Vector3.Lerp(transform.position, objective, TimeElapsed / moveduration);
                        TimeElapsed += Time.deltaTime;
                        yield return null;
                    }

                    animator.SetFloat("DirH", 1f);
                    animator.SetFloat("DirV", 0f);

                    transform.position = objective;
                }
                else 
                {
                    TimeElapsed = 0f;
                    Vector3 objective = transform.position + hori * -2;
                    PlayGhostStep();
                    animator.SetFloat("DirH", -1f);
                    animator.SetFloat("DirV", 0f);

                    while (TimeElapsed < moveduration)
                    {
                        transform.position = Vector3.Lerp(transform.position, objective, TimeElapsed / moveduration);
                        TimeElapsed += Time.deltaTime;
                        yield return null;
                    }

                    animator.SetFloat("DirH", -1f);
                    animator.SetFloat("DirV", 0f);
                    transform.position = objective;
                }
            }
            else // vertical movement
            {
                if (disty < 0)
                {
                    TimeElapsed = 0f;
                    Vector3 objective = transform.position + verti * 2;
                    PlayGhostStep();
                    animator.SetFloat("DirV", 1f);
                    animator.SetFloat("DirH", 0f);

                    while (TimeElapsed < moveduration)
                    {
                        transform.position = Vector3.Lerp(transform.position, objective, TimeElapsed / moveduration);
                        TimeElapsed += Time.deltaTime;
                        animator.SetFloat("DirV", 1f);
                        animator.SetFloat("DirH", 0f);
                        yield return null;
                    }

                    animator.SetFloat("DirV", 1f);
                    animator.SetFloat("DirH", 0f);

                    transform.position = objective;
                }
                else 
                {
                    TimeElapsed = 0f;
                    Vector3 objective = transform.position + verti * -2;
                    PlayGhostStep();


                    while (TimeElapsed < moveduration)
                    {
                        animator.SetFloat("DirV", -1f);
                        animator.SetFloat("DirH", 0f);
                        transform.position = Vector3.Lerp(transform.position, objective, TimeElapsed / moveduration);
                        TimeElapsed += Time.deltaTime;
                        yield return null;
                    }
                    animator.SetFloat("DirV", -1f);
                    animator.SetFloat("DirH", 0f);

                    transform.position = objective;
                }
            }


            yield return null;
        }


    }

    private void Transformar(SceneType type)
    {
        

        if (type == SceneType.Normal)
        {
            // Stops the running chase, even in the middle of a step.
            StopAllCoroutines();
            chase = 0;
            masterchase = 1;
            tig = 0;
            animator.SetBool("Chasing", false);
        }

        if (type == SceneType.Cursed1)
        {

            if (MusicManager.instance != null)
            {
                MusicManager.instance.PlayGhostTransform();
            }

            chase = 1;
            masterchase = 1;
            tig = 1;
            animator.SetBool("Chasing", true);
            // The switch to Normal stopped the last chase, so only this one runs.
            StartCoroutine(ChasePlayer());
        }
    }
}
