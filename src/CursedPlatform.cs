/*
 * Carries enemies, boxes and keys on a platform that survives scene loads. Tagged objects entering
 * its trigger become its children and keep their world position. On leaving, they are unparented
 * and returned to the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CursedPlatform : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") || collision.CompareTag("Box") || collision.CompareTag("Key"))
        {
            collision.transform.SetParent(transform, true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform.IsChildOf(gameObject.transform))
        {
            collision.transform.SetParent(null);
            // After SetParent(null) the object would stay in the platform's don't-destroy-on-load
            // scene, so it is moved back to the active scene.
            SceneManager.MoveGameObjectToScene(collision.gameObject, SceneManager.GetActiveScene());
        }
    }
}
