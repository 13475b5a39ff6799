/*
 * Touch data carried along with a player: a phase, a position, the player and a joystick offset.
 * IsStickMoving is true for any nonzero joystick vector, however small.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace cytazo.indiegame
{
    public class TouchInfo
    {
        public enum ETouchType
        {
            None,

            TouchStart,
            TouchEnd,
            TouchMove,
        }

        public bool IsStickMoving
        {
            get
            {
                return joystickMove != Vector2.zero;
            }
        }

        public ETouchType type;

        public Vector3 pos;
        
        public PlayerBehaviour player;

        public Vector2 joystickMove = Vector2.zero;
    }
}
