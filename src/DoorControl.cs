/*
 * Shows or hides a door in step with a multi-button hold trigger: entering hides it, exiting shows
 * it, and isActive records the state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoorControl : MonoBehaviour
{
    [SerializeField]
    private TriggerButtonHoldMulti ButtonConnect;

    public bool isActive;

    private void OnEnable()
    {
        // Any re-enable while isActive is false switches the object straight back off, so the
        // recorded state wins over outside activation.
        if (!isActive)
        {
            gameObject.SetActive(false);
        }
    }
    private void Awake()
    {
        ButtonConnect.onEnter.AddListener(DisappearDoor);
        ButtonConnect.onExit.AddListener(AppearDoor);
    }
    public void DisappearDoor()
    {
        isActive = false;
        gameObject.SetActive(false);
    }
    public void AppearDoor()
    {
        isActive = true;
        gameObject.SetActive(true);
    }
}
