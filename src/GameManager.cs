using Torrotro.Scenes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem;


public class GameManager : MonoBehaviour
{
    //  Current World
    public SceneType _ActiveWorld;

    //  Casete donde se guarda la posición a respawnear
    public Vector2 playerRespawnPos;
    public SceneType playerRespawnWorld;

    //  Triggers Unity
    public UnityEvent<SceneType> changeReality;
    public UnityEvent<SceneType> putOnMask;

    //  Lista de escenas
    private List<AsyncOperation> _sceneQueue = new List<AsyncOperation>();

    //  Input System
    private InputSystem_Actions m_Actions;

    //  Instance que se va a usar
    public static GameManager instance;

    #region  Scene Management

    [Header("Scenes To load")]
    [SerializeField] private SceneGroup menuScene;
    [SerializeField] private List<SceneGroup> SceneList;

    //  Agrupación por tipo de escena
    [Header("Scene Groups")]
    private SceneGroup normalWorld, cursedWorld, superCursedWorld;

    //  Jerarquía de Niveles
    Scene normalScene, cursedScene, superCursedScene;

    //  Niveles a añadir y eliminar
    GameObject[] objToAdd, objToRemove, objToRemoveToo;


    // Cámara
    [SerializeField]
    private CamFollow camFollow;
    #endregion

    #region  PostProcessing

    [Header("Post Processing")]
    public Volume globalVolume;
    private Vignette vignette;
    private ChromaticAberration chromaticAberration;
    #endregion


    private void Awake()
    {


        // Only the first instance survives, and later ones destroy their own object.
        if (instance == null)
        {
            instance = this;

            // Get PostProcessingVolume
            globalVolume.profile.TryGet(out vignette);
            globalVolume.profile.TryGet(out chromaticAberration);
        }
        else
        {
            Destroy(gameObject);
            Debug.LogError("PostProcessingManager: Global Volume no asignado");
        }


        // Input actions are created in Awake so OnEnable, which runs right after, can enable them.
        m_Actions = new InputSystem_Actions();
    }


    private void Start()
    {
        //Load Scenes
        SceneManager.LoadSceneAsync(menuScene.sceneField, LoadSceneMode.Additive);
        // The menu scene is loaded in Start, and the world type is set right away without waiting
        // for the load.
        _ActiveWorld = SceneType.Menu;
        UpdatePostProcessing(_ActiveWorld);
    }

    private void OnEnable()
    {

        //Activate The Playeractions
        m_Actions.Player.Enable();


    }

    private void OnDisable()
    {
        //Disable de Playeractions
        m_Actions.Player.Disable();
    }

    public void LoadGame()
    {

        playerRespawnPos = new Vector2(0, 0);


        //  Borra/Descarga el Menu
        SceneManager.UnloadSceneAsync(menuScene.sceneField);

        //  Pone el mundo del player como el normal al ser el primer nivel jugable
        _ActiveWorld = SceneType.Normal;

        //  Carga el Post Processing default
        UpdatePostProcessing(_ActiveWorld);

        //  Luego, recorremos la lista de las escenas cargables, las organizamos
        //  por tipologías, y se cargan
        for (int i = 0; i < SceneList.Count; i++)
        {
            if (SceneList[i].sceneType == SceneType.Normal)
            {
                normalWorld = SceneList[i];
            }

            if (SceneList[i].sceneType == SceneType.Cursed1)
            {
                cursedWorld = SceneList[i];
            }

            if (SceneList[i].sceneType == SceneType.Cursed2)
            {
                superCursedWorld = SceneList[i];
            }


            // Every scene in SceneList is loaded additively, and the last entry of each type wins
            // as its world group.
            _sceneQueue.Add(SceneManager.LoadSceneAsync(SceneList[i].sceneField, LoadSceneMode.Additive));
        }
        StartCoroutine(SceneLoadCallback());

    }

    IEnumerator SceneLoadCallback()
    {
        //  Esperar a que todas las escenas se carguen
        for (int i = 0; i < _sceneQueue.Count; i++)
        {
            // Operations are polled every 0.1 s in order, so the loop ends only when all of them
            // are done.
            while (!_sceneQueue[i].isDone)
            {
                yield return new WaitForSeconds(.1f);
            }
        }

        if (_sceneQueue[_sceneQueue.Count - 1].isDone)
        {
            SceneIsLoaded();
        }

        // Cleared so a later LoadGame starts with an empty queue.
        _sceneQueue.Clear();

        MusicManager.instance.PlayAmbience();
    }

    private void SceneIsLoaded()
    {
        Debug.Log("All scenes loaded");

        // Busca las escenas cargadas
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            // A Normal and a Cursed1 scene group are required here, and Cursed2 is optional.
            if (SceneManager.GetSceneAt(i).name == normalWorld.sceneField.SceneName)
            {
                normalScene = SceneManager.GetSceneAt(i);
            }

            if (SceneManager.GetSceneAt(i).name == cursedWorld.sceneField.SceneName)
            {
                cursedScene = SceneManager.GetSceneAt(i);
            }

            if(superCursedWorld != null)
            {
                 if (SceneManager.GetSceneAt(i).name == superCursedWorld.sceneField.SceneName)
                {
                    superCursedScene = SceneManager.GetSceneAt(i);
                }
            }

        }
        
        //  Pone la escena normal
        SceneManager.SetActiveScene(normalScene);

        //  Guarda los objetos a Add/Remove
        _ActiveWorld = SceneType.Normal;

        // Only the normal world's roots stay active at the start, and both cursed worlds are
        // hidden.
        objToAdd = normalScene.GetRootGameObjects();

        foreach (GameObject o in objToAdd)
        {
            o.SetActive(true);
        }

        objToRemove = cursedScene.GetRootGameObjects();

        foreach (GameObject o in objToRemove)
        {
            o.SetActive(false);
        }

        if(superCursedScene.IsValid())
        {
            objToRemoveToo = superCursedScene.GetRootGameObjects();
            foreach(GameObject o in objToRemoveToo)
            {
                o.SetActive(false);
            }
        }

        // Expects an object named "CamPoints" in a loaded scene.
        camFollow.target = GameObject.Find("CamPoints").transform;
    }

    //  Llamado por Cámara siguiente Level
    public void MoveLevel(Vector2 newPos, Transform newTarget)
    {
        // The door's next level position becomes the point the player falls back to.
        playerRespawnPos = newPos;
        camFollow.target = newTarget;
    }

    public void UnlockMask()
    {
        //  Comienza la acción del input
        Debug.Log("Mask Taken");
        // Each call adds another handler, so calling it twice would toggle twice per press.
        m_Actions.Player.Mask.performed += Mask;
    }

    public void Respawn()
    {
        //  Si el mundo actual no es el del respawn, se cambia de mundo
        while (_ActiveWorld != playerRespawnWorld)
        {
            // A default context is passed because Mask ignores its argument, and from Cursed1 with a
            // Cursed2 scene it takes two switches.
            Mask(new InputAction.CallbackContext());
        }
    }

    public void Mask(InputAction.CallbackContext context)
    {

        // The previous world is kept to pick the put-on or take-off sound.
        SceneType previousWorld = _ActiveWorld;

        switch (_ActiveWorld)
        {
            case SceneType.Normal:
                //  En caso de estar en la Normal, pasa a la cursed
                _ActiveWorld = SceneType.Cursed1;

                //  Cambia las escenas que se buildean
                SceneManager.SetActiveScene(cursedScene);

                //  Guarda los objetos a quitar
                objToRemove = normalScene.GetRootGameObjects();

                // When there is no Cursed2 scene, objToRemoveToo keeps its old value, or stays
                // null.
                if (superCursedScene.IsValid())
                {
                    objToRemoveToo = superCursedScene.GetRootGameObjects();
                }

                //  Guarda los objetos a añadir
                objToAdd = cursedScene.GetRootGameObjects();

                // Objects are not swapped here, because for Cursed1 the swap waits until
                // MaskOnCallback after the animation.
                break;

            case SceneType.Cursed1:

                //  En caso de estar en la cursed SIMPLE,
                //  comprobar si entramos en la SUPER CURSED o en la NORMAL

                if (superCursedScene.IsValid())
                {
                    // The cycle is Normal, Cursed1, Cursed2 and back to Normal, or Normal and
                    // Cursed1 alternating when there is no Cursed2.
                    _ActiveWorld = SceneType.Cursed2;
                    SceneManager.SetActiveScene(superCursedScene);

                    // The swap arrays are stored here, and the objects swap later through
                    // MaskOnCallback, after the mask animation.
                    objToRemove = normalScene.GetRootGameObjects();
                    objToRemoveToo = cursedScene.GetRootGameObjects();

                    objToAdd = superCursedScene.GetRootGameObjects();
                }
                else
                {
                    _ActiveWorld = SceneType.Normal;
                    SceneManager.SetActiveScene(normalScene);

                    objToRemove = cursedScene.GetRootGameObjects();
                    objToAdd = normalScene.GetRootGameObjects();

                    SceneChange();
                }

                break;

            case SceneType.Cursed2:
                // En caso de estar en la super cursed, simplemente vuelve a la normal
                _ActiveWorld = SceneType.Normal;
                SceneManager.SetActiveScene(normalScene);

                objToRemove = cursedScene.GetRootGameObjects();
                objToRemoveToo = superCursedScene.GetRootGameObjects();

                objToAdd = normalScene.GetRootGameObjects();

                SceneChange();

                break;
        }

        if (MusicManager.instance != null)
        {
            if (previousWorld == SceneType.Normal && _ActiveWorld != SceneType.Normal)
            {
                MusicManager.instance.PlayPutMask();
            }
            else if (previousWorld != SceneType.Normal && _ActiveWorld == SceneType.Normal)
            {
                MusicManager.instance.PlayOffMask();
            }

        }

        UpdatePostProcessing(_ActiveWorld);

        // Listeners such as the player animation react first, and the scene swap into a cursed
        // world follows when that animation calls back.
        putOnMask.Invoke(_ActiveWorld);

    }

    public void MaskOnCallback()
    {
        // A mask going on, into either cursed world, is deferred to here, and a mask coming off
        // swaps inside Mask.
        if (_ActiveWorld != SceneType.Normal)
        {
            SceneChange();
        }
    }

    private void SceneChange()
    {        
        // Listeners are told before the objects change, so they see the old objects still active.
        changeReality.Invoke(_ActiveWorld);
        //  Switch de Escena
        foreach (GameObject o in objToRemove)
        {
            o.SetActive(false);
        }
        // Null until a Cursed2 scene has been found.
        if (objToRemoveToo != null)
        {
            foreach (GameObject o in objToRemoveToo)
            {
                o.SetActive(false);
            }
        }

        foreach (GameObject o in objToAdd)
        {
            o.SetActive(true);
        }
    }

    private void UpdatePostProcessing(SceneType world)
    {
        switch (world)
        {
            case SceneType.Normal:

                // EFECTOS POST PROCESADO

                // Chromatic
                if (chromaticAberration != null)
                {
                    chromaticAberration.active = false;
                    // Vignette is left as it was when returning to Normal.
                    chromaticAberration.intensity.value = 0f;
                }

                break;

            case SceneType.Cursed1:

                // EFECTOS POST PROCESADO

                // Vignette
                if (vignette != null)
                {
                    // Both cursed worlds use identical effect values.
                    vignette.intensity.value = 0.4f;
                }

                // Chromatic
                if (chromaticAberration != null)
                {
                    chromaticAberration.active = true;
                    chromaticAberration.intensity.value = 0.35f;
                }

                break;

            case SceneType.Cursed2:

                // EFECTOS POST PROCESADO

                // Vignette
                if (vignette != null)
                {
                    vignette.intensity.value = 0.4f;
                }

                // Chromatic
                if (chromaticAberration != null)
                {
                    chromaticAberration.active = true;
                    chromaticAberration.intensity.value = 0.35f;
                }

                break;

        }
    }
}
