using System;
using UnityEngine;

//  Nombre de una escena, elegido en el inspector
[Serializable]
public class SceneField
{
    [SerializeField] private string sceneName;

    public string SceneName => sceneName;

    //  Se puede pasar directamente al SceneManager
    public static implicit operator string(SceneField sceneField) => sceneField.SceneName;
}
