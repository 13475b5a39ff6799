/*
 * Moves its GameObject with iTween along fixed points toward a Transform that may keep moving. The
 * last point is always the target's position and is updated when the target shifts. Each Update
 * advances a 0–1 fraction, by distance at a set speed or by time over a duration. At 1 it calls
 * the callback and removes the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackTargetControl : MonoBehaviour
{
    private Transform targetTrans;
    private float percent = 0f;
    private float overDistance = 0f;
    private float totalDistance = 0f;
    private Vector3[] paths;
    private int lastIdx;
    private Action _callback;
    private float costTime = 0.5f;
    private float costSpeed = 0.5f;
    private MoveType moveType = MoveType.Speed;
    public bool isPaused { get; set; }
    public void MoveBySpeed(Transform target, float speed, List<Vector3> points, Action callback)
    {
        moveType = MoveType.Speed;
        costSpeed = speed;
        MoveCommon(target, points, callback);
    }

    public void MoveByTime(Transform target, float time, List<Vector3> points, Action callback)
    {
        moveType = MoveType.Time;
        costTime = time;
        MoveCommon(target, points, callback);
    }

    private void MoveCommon(Transform target, List<Vector3> points, Action callback)
    {
        targetTrans = target;
        _callback = callback;
        // ToArray gives this component its own array, so overwriting the end leaves the caller's
        // list untouched. points needs at least one entry and target must be set.
        paths = points.ToArray();
        lastIdx = paths.Length - 1;
        paths[lastIdx] = targetTrans.position;
        totalDistance = iTween.PathLength(paths);
    }

    private void Update()
    {
        if (isPaused) return;

        // The path length is rebuilt only when the target moved more than 0.01 units, which saves
        // the work on frames where it stays still. A destroyed target leaves its last position as
        // the end.
        if (targetTrans != null && Vector3.Distance(paths[lastIdx], targetTrans.position) > 0.01f)
        {
            paths[lastIdx] = targetTrans.position;
            totalDistance = iTween.PathLength(paths);
        }

        if (moveType == MoveType.Speed)
        {
            overDistance = overDistance + costSpeed * Time.deltaTime;
            // For example, speed 5 on an 8-unit path gives 0.5 after 0.8 s. If the target moves
            // away, the length grows and the fraction drops.
            percent = overDistance / totalDistance;
        }
        else if (moveType == MoveType.Time)
        {
            // A duration of 0 makes the step infinite, so the move ends on its first frame.
            percent = percent + Time.deltaTime / costTime;
            iTween.PutOnPath(gameObject, paths, percent);
        }

        iTween.PutOnPath(gameObject, paths, percent);

        if (percent >= 1)
        {
            if (_callback != null)
                _callback();
            // This removes only this component; the GameObject stays.
            Destroy(this);
        }
    }

    public enum MoveType
    {
        Time,
        Speed,
    }
}
