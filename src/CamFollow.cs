using UnityEngine;

public class CamFollow : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        //  Sigue al objetivo en X e Y, y mantiene su propia Z
        if (target != null)
        {
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
