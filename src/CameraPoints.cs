/*
 * Marks its own object to survive scene loads once Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraPoints : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(this);
    }
}
