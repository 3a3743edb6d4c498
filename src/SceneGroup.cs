using System;

namespace Torrotro.Scenes
{
    //  Una escena con el tipo de mundo que contiene
    [Serializable]
    public class SceneGroup
    {
        public SceneField sceneField;
        public SceneType sceneType;
    }
}
