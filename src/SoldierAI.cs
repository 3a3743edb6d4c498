using UnityEngine;

/// <summary>
/// Chases the object tagged Player only while the player is within 8 units of this soldier's spawn
/// point; otherwise walks back to spawn.
/// </summary>
public class SoldierAI : MonoBehaviour
{
    public float speed;
    private Transform target;

    private Animator animator;
    private float distance;
    public Vector3 spawn;
    private Vector3 prevPos;
    private bool isWalking;

    private float playerdis;
    private Vector3 objective;
    // Start is called before the first frame update
    void Start()
    {
        // An object tagged Player must exist when Start runs. If none does, this line throws and
        // target stays unset.
        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        animator = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
{
    // This measures player-to-spawn distance, not soldier-to-player. A player 9 units from spawn
    // is ignored even if the soldier stands beside them.
    distance = Vector3.Magnitude(spawn - target.position);

    objective = (distance <= 8f) ? target.position : spawn;
    Vector3 dir = (objective - transform.position).normalized;

    // The Vector2 conversion drops z, so the soldier's z becomes 0 after the first frame.
    transform.position = Vector2.MoveTowards(transform.position, objective, speed * Time.deltaTime);

    // dir points where the soldier walks, and is zero once it stands there.
    animator.SetFloat("MovX", dir.x);
    animator.SetFloat("MovY", dir.y);
    animator.SetBool("Moving", dir.sqrMagnitude > 0.001f); // si te mueves
}


}
