/*
 * Moves this object along a list of points over a set time with iTween and turns it each frame to
 * face its movement. On a non-looping finish it runs the stored callback and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 路径运动 - 根据时间
/// </summary>
public class PathMove_T : MotionBase 
{
    public System.Action _callback;
    
    private Vector3 lastPos;

	#region ITween

	public void Move_LocalPoints_Time(float time, List<Vector3> points, System.Action callback, bool orienttopath = false)
	{
        points = Helper.ToWorldPoints(transform, points);
		Move_WorldPoints_Time (time, points, callback, orienttopath, iTween.EaseType.linear, iTween.LoopType.none);
	}


	public void Move_WorldPoints_Time(float time, List<Vector3> points, System.Action callback, bool orienttopath = false, iTween.EaseType easeType = iTween.EaseType.linear, iTween.LoopType loopType = iTween.LoopType.none)
	{
        _callback = callback;
		// Fewer than two points start no tween, yet the callback is already stored.
		if (points.Count < 2)
		{
			return;
		}

		Hashtable ht = new Hashtable();
		ht.Add("path", points.ToArray());
		ht.Add("time", time);
		ht.Add("easeType", easeType);
		ht.Add("looptype", loopType);

        if (loopType == iTween.LoopType.none)
		{
			// Looping tweens never complete, so only one-shot runs get the finish message.
			ht.Add("oncomplete", "OnMoveEnd");
		}

		ht.Add("movetopath", false);
		iTween.MoveTo(gameObject, ht);
	}

    #endregion

    void Awake()
    {
        lastPos = transform.position;
    }

    void Update()
    {
        var moveDelta = (transform.position - lastPos);
        // A frame without movement keeps the last facing.
        if (moveDelta != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(moveDelta);
        }
        lastPos = transform.position;
    }

    private void OnMoveEnd()
    {
        if (_callback != null)
        {
            _callback();
        }
        // Destroying the component triggers OnDestroy, which stops every iTween on the GameObject.
        Destroy(this);
    }

    void OnDestroy()
    {
        iTween.Stop(this.gameObject);
    }
}
