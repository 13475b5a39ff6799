/*
 * Turns this object about y by angle degrees every interval seconds; for example, 5 every 0.1 s is
 * 50 per second.
 */
using UnityEngine;

public class SelfRotate : MotionBase 
{
    float angle;
    
    public void Rotate(float interval, float angle)
    {
        this.angle = angle;
        InvokeRepeating("OnRotate", 0.01f, interval);
    }

    void OnRotate()
    {
        var euler = transform.eulerAngles;
        euler.y += angle;
        transform.eulerAngles = euler;
    }

}
