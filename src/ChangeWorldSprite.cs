/*
 * Swaps a child sprite between a normal and a cursed image whenever the game manager announces a
 * reality change.
 */
using UnityEngine;
using Torrotro.Scenes;

public class ChangeWorldSprite : MonoBehaviour
{
    [SerializeField]
    private Sprite normalSprite, cursedSprite;

    private SpriteRenderer spriteRenderer;
    
    // Start is called before the first frame update
    private void Start()
    {
        GameManager.instance.changeReality.AddListener(ChangeSprite);
        spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
    }

    private void ChangeSprite(SceneType type)
    {
        if (type == SceneType.Normal)
        {
            spriteRenderer.sprite = normalSprite;
        }
        // Both cursed worlds share one sprite, and any other scene type, such as Menu, leaves the
        // sprite as it was.
        if (type == SceneType.Cursed1 || type == SceneType.Cursed2)
        {
            spriteRenderer.sprite = cursedSprite;
        }
    }
}
