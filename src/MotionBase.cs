/*
 * Base for motion components, giving each an AnimationController reference.
 */
using UnityEngine;

public class MotionBase : MonoBehaviour 
{
   public AnimationController animController;
}
