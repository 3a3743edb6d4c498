using System.Collections;
using UnityEngine; 

public class DoorControllerAdvanced : MonoBehaviour
{
    [Header("Sprites de la puerta")]
    public Sprite estado1; // Sprite inicial
    public Sprite estado2; // Sprite tras 1 llave
    public Sprite estado3; // Sprite tras 2 llaves
    public Sprite estado4; // Sprite tras 3 llaves
    public Sprite estado5; // Sprite tras 4 llaves (puerta abierta)

    [Header("Tiempo para abrir la puerta tras 4 llaves")]
    public float tiempoAbrir = 2f; // Tiempo en segundos antes de desaparecer

    [Header("Colliders")]
    public Collider2D triggerCollider; // Collider de detección
    public Collider2D normalCollider; // Collider normal para que el Player no pase

    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Ranges over 1 to 5, and each key advances one step until 4.
    /// </summary>
    private int estadoActual = 1;
    private bool abriendo = false;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer == null)
        {
            Debug.LogError("No se encontró SpriteRenderer en la puerta.");
        }

        ActualizarSprite(); // Inicializa con estado1
    }

    void ActualizarSprite()
    {
        switch (estadoActual)
        {
            case 1: spriteRenderer.sprite = estado1; break;
            case 2: spriteRenderer.sprite = estado2; break;
            case 3: spriteRenderer.sprite = estado3; break;
            case 4: spriteRenderer.sprite = estado4; break;
            case 5: spriteRenderer.sprite = estado5; break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // While the opening coroutine runs, keys are ignored and not destroyed.
        if (collision.CompareTag("Key") && !abriendo)
        {
            // The 1st to 3rd keys move from state 1 to 4, and the 4th key only starts the opening
            // timer, so four keys open the door.
            if (estadoActual < 4)
            {
                estadoActual++;
                ActualizarSprite();
            }
            else if (estadoActual == 4)
            {
                StartCoroutine(AbrirPuerta());
            }

            // A key is consumed even when it only starts the opening.
            Destroy(collision.gameObject); // Destruye la llave al tocarla
        }
    }

    private IEnumerator AbrirPuerta()
    {
        abriendo = true;

        // With the default of 2, the door stays closed for 2 seconds after the fourth key.
        yield return new WaitForSeconds(tiempoAbrir);

        estadoActual = 5; // Sprite final
        ActualizarSprite();

        // Desactivar ambos colliders
        if (normalCollider != null)
        {
            // Both colliders are turned off so the player can pass and further keys no longer
            // trigger anything.
            normalCollider.enabled = false;
        }
        if (triggerCollider != null)
        {
            triggerCollider.enabled = false;
        }

        abriendo = false;
    }
}
