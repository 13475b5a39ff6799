/*
 * Moves its GameObject with iTween along a path through a list of Transforms, then calls a
 * callback and removes itself. A Move method stores the waypoints and the pace. Each Update copies
 * the waypoints' current positions, measures the path again and advances a 0–1 fraction, either by
 * distance at a fixed speed or by time over a duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackPathControl : MonoBehaviour
{
    private Transform targetTrans;
    private float percent = 0f;
    private float overDistance = 0f;
    private float totalDistance = 0f;
    private Vector3[] paths;
    private List<Transform> trans;
    private int lastIdx;
    private Action _callback;
    private float costTime = 0.5f;
    private float costSpeed = 0.5f;
    private MoveType moveType = MoveType.Speed;
    public bool isPaused { get; set; }
    public void MoveBySpeed(float speed, List<Transform> points, Action callback)
    {
        moveType = MoveType.Speed;
        costSpeed = speed;
        MoveCommon(points, callback);
    }

    public void MoveByTime(float time, List<Transform> points, Action callback)
    {
        moveType = MoveType.Time;
        costTime = time;
        MoveCommon(points, callback);
    }

    /// <summary>
    /// Update reads trans and paths, so a Move method has to run before the component's first
    /// Update; paths is filled there.
    /// </summary>
    private void MoveCommon(List<Transform> points, Action callback)
    {
        trans = points;
        _callback = callback;
        paths = new Vector3[points.Count];
    }

    private void Update()
    {
        if (isPaused) return;
        for (int i = 0; i < trans.Count; i++)
        {
            // A destroyed waypoint keeps its last position.
            if (trans[i] != null)
            {
                paths[i] = trans[i].position;
            }
        }
        totalDistance = iTween.PathLength(paths);

        if (moveType == MoveType.Speed)
        {
            overDistance = overDistance + costSpeed * Time.deltaTime;
            // For example, speed 2 on a 10-unit path gives 0.2 after one second. Because the
            // length is measured again each frame, moving waypoints can push the fraction back or
            // forward.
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
            // This destroys only the component, not the GameObject.
            Destroy(this);
        }
    }

    public enum MoveType
    {
        Time,
        Speed,
    }
}
