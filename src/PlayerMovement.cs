/*
 * Moves the player from input, drives its animator, and coordinates falls and mask changes with
 * the game manager. Input sets dir, and Update turns it into rigidbody velocity each frame.
 * Falling and putting on the mask both zero dir and detach OnMove from Move.performed. The
 * animation state behaviours later call Respawn or MaskCallback, which reattach it. Move.canceled
 * stays attached throughout, so releasing keys still stops the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Torrotro.Scenes;
using UnityEngine.InputSystem;

using System.Collections.Generic;

public class PlayerMovement : MonoBehaviour
{
    private Rigidbody2D rb;
    [SerializeField] private Animator animator;
    private Vector2 dir;
    [SerializeField] int spd;

    private InputSystem_Actions m_Actions;

    public SceneType currentType;

    private bool isMoving = false;


    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = gameObject.GetComponentInChildren<Animator>();

        DontDestroyOnLoad(this.gameObject);
        // Listens for the mask changes announced by GameManager.Mask.
        GameManager.instance.putOnMask.AddListener(PutOnMask);
    }

    void OnEnable()
    {
        // Each enable builds a fresh action set, and the handlers attach to that new instance.
        m_Actions = new InputSystem_Actions();
        m_Actions.Player.Enable();

        m_Actions.Player.Move.performed += OnMove;
        m_Actions.Player.Move.canceled += OnMove;

    }

   

    public void OnMove(InputAction.CallbackContext context)
    {
        dir = context.ReadValue<Vector2>();

        if (context.performed)
        {
            isMoving = true;
            animator.SetBool("Moving", true);
        }

        if (context.canceled)
        {
            isMoving = false;
            StartCoroutine(CheckStopMoving());

        }

        // Diagonal input shows the vertical facing: (1, 1) sets VelX 0 and VelY 1, while velocity
        // still uses both axes.
        if (dir.x != 0 && dir.y != 0)
        {
            animator.SetFloat("VelX", 0);
            animator.SetFloat("VelY", dir.y);
        }
        else
        {
            animator.SetFloat("VelX", dir.x);
            animator.SetFloat("VelY", dir.y);
        }

    }

    IEnumerator CheckStopMoving()
    {

        // The short wait lets a press that follows a release, as when switching direction, set
        // isMoving again and keep the walk animation running.
        yield return new WaitForSeconds(0.05f);

        if (!isMoving)
        {

            animator.SetBool("Moving", false);
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Fall"))
        {
            // Zeroing dir stops Update from driving the body while the fall plays.
            dir = Vector2.zero;
            FallDeath();
        }
    }

    public void FallDeath()
    {

        // Quitar Input Action
        m_Actions.Player.Move.performed -= OnMove;

        // Quitar el trigger para poderlo activar después
        animator.ResetTrigger("Restart");
        animator.SetTrigger("HasFallen");
    }

    public void Respawn()
    {
        

        // GameManager se entera de que el player está cayendo
        GameManager.instance.Respawn();

        // El player cambia su posición al respawn que haya guardado
        if (GameManager.instance.playerRespawnWorld == SceneType.Normal)
        {
            animator.SetBool("Mask", false);
        }
        else
        {
            animator.SetBool("Mask", true);
        }

        animator.ResetTrigger("HasFallen");
        animator.SetTrigger("Restart");

        transform.position = GameManager.instance.playerRespawnPos;

        // Reattaches the movement input removed in FallDeath.
        m_Actions.Player.Move.performed += OnMove;
    }

    void Update()
    {
        // spd scales the raw input: with spd 5 and dir (0, 1) the velocity is (0, 5).
        rb.linearVelocity = dir * spd;
    }

    private void PutOnMask(SceneType type)
    {


        dir = Vector2.zero;

        // Movement stays off until MaskCallback runs at the end of the change animation.
        m_Actions.Player.Move.performed -= OnMove;

        currentType = type;

        if (currentType == SceneType.Normal)
        {

            animator.SetBool("Mask", false);
            animator.SetTrigger("ChangeMask");
        }
        // Other scene types, such as Menu, set no animation.
        if (currentType == SceneType.Cursed1 || currentType == SceneType.Cursed2)
        {
            animator.SetBool("Mask", true);
            animator.SetTrigger("ChangeMask");
        }
    }

    // Se llama cuando la animación de cambiar máscara ha terminado
    public void MaskCallback()
    {
        GameManager.instance.MaskOnCallback();
        // The world swap happens before movement is restored. A respawn that switched worlds has
        // restored it already, and it is taken off first so that OnMove runs once an input.
        m_Actions.Player.Move.performed -= OnMove;
        m_Actions.Player.Move.performed += OnMove;
    }
}
