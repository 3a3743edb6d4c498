using UnityEngine;

public class MusicManager : MonoBehaviour
{
    //  Instance que se va a usar
    public static MusicManager instance;

    [Header("Sources")]
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource effectsSource;

    [Header("Clips")]
    [SerializeField] private AudioClip ambience;
    [SerializeField] private AudioClip changingRoom, ghostMove, ghostTransform, putMask, offMask, fall, pickUp, walking;

    private void Awake()
    {
        // Only the first instance survives scene loads, and later ones destroy their own object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlayAmbience()
    {
        musicSource.clip = ambience;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlayChangingRoom() => effectsSource.PlayOneShot(changingRoom);
    public void PlayGhostMove() => effectsSource.PlayOneShot(ghostMove);
    public void PlayGhostTransform() => effectsSource.PlayOneShot(ghostTransform);
    public void PlayPutMask() => effectsSource.PlayOneShot(putMask);
    public void PlayOffMask() => effectsSource.PlayOneShot(offMask);
    public void PlayFall() => effectsSource.PlayOneShot(fall);
    public void PlayPickUp() => effectsSource.PlayOneShot(pickUp);
    public void PlayWalking() => effectsSource.PlayOneShot(walking);
}
