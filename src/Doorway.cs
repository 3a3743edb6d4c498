/*
 * Moves a player entering the trigger by a fixed offset, then records the next respawn point and
 * camera target with the game manager. Keys are shifted by the same offset.
 */
using UnityEngine;

public class Doorway : MonoBehaviour
{
    [SerializeField]
    private Vector2 newPlayerPos;
    [SerializeField]
    private Vector2 nextLevelPos;
    [SerializeField]
    private Transform nextCamTransform;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // newPlayerPos is an offset, not a target: a player at (3, 0) with offset (0, 5) ends
            // at (3, 5).
            collision.transform.position += (Vector3)newPlayerPos; // Sumar el vector

            if (MusicManager.instance != null)
            {
                MusicManager.instance.PlayChangingRoom();
            }

            // nextLevelPos becomes the respawn position used after a fall.
            GameManager.instance.MoveLevel(nextLevelPos, nextCamTransform);
        }
        
        if(collision.CompareTag("Key"))
        {
            collision.transform.position += (Vector3)newPlayerPos; // También teletransportar la llave
        }
    }
}
