using UnityEngine.InputSystem;

//  La clase que genera el Input System a partir del asset de acciones del juego, en su forma más simple
public class InputSystem_Actions
{
    public PlayerActions Player = new PlayerActions();

    public class PlayerActions
    {
        //  Vector2
        public InputAction Move = new InputAction("Move");
        //  Botón
        public InputAction Mask = new InputAction("Mask");

        public void Enable()
        {
            Move.Enable();
            Mask.Enable();
        }

        public void Disable()
        {
            Move.Disable();
            Mask.Disable();
        }
    }
}
