/*
 * On player contact, unlocks the mask action, makes the linked door active and plays a pickup
 * sound. It then destroys the pickup.
 */
using UnityEngine;

public class PickUpMask : MonoBehaviour
{
    [SerializeField]
    private DoorControl doorToAppear;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        { 
            GameManager.instance.UnlockMask();
            // isActive is set before activation so the door's OnEnable does not hide it again.
            doorToAppear.isActive = true;
            doorToAppear.gameObject.SetActive(true);

            if (MusicManager.instance != null)
            {
                MusicManager.instance.PlayPickUp();
            }

            Destroy(gameObject);

        }

    }


}
