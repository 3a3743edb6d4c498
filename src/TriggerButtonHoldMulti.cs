/*
 * Counts tagged 2D colliders resting inside this trigger, firing onEnter on every arrival but
 * onExit only once the last one leaves.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerButtonHoldMulti : MonoBehaviour
{
    [Header("Tags que activan el trigger")]
    public string[] allowedTags = { "Player", "Enemy", "Box"};

    [Header("Objeto a activar/desactivar")]
    public GameObject targetObject;

    public UnityEvent onEnter;
    public UnityEvent onExit;

    /// <summary>
    /// Matching colliders currently inside; two boxes entering then one leaving gives 2, then 1, so
    /// onExit waits for the second.
    /// </summary>
    private int objectsOnButton = 0;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Exit uses the same tag test, keeping each decrement paired with its increment.
        foreach (var tag in allowedTags)
        {
            if (collision.CompareTag(tag))
            {
                objectsOnButton++;
                onEnter.Invoke();
                break; // Si coincide con uno, no seguimos comprobando
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        foreach (var tag in allowedTags)
        {
            if (collision.CompareTag(tag))
            {
                objectsOnButton--;

                if (objectsOnButton == 0)
                {
                    onExit.Invoke();
                }

                break; // Si coincide con uno, no seguimos comprobando
            }
        }
    }
}
