namespace Torrotro.Scenes
{
    //  Tipos de mundo; Normal es el primero, así que es el valor por defecto
    public enum SceneType
    {
        Normal,
        Cursed1,
        Cursed2,
        Menu
    }
}
