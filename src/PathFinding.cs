/*
 * Walks the pawn on this object along a NavMesh path. PathFind computes the path corners into a
 * queue, and Update steers the IPawn toward the front corner each frame by setting its yaw and
 * forward speed. Corners are dropped as they are reached, and the pawn is stopped after the last
 * one. Start must have found the IPawn before PathFind or Update use it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

//寻路
public class PathFinding : MonoBehaviour
{
    public Queue<Vector3> points = new Queue<Vector3>();
    public bool pathfinding = false;

    IPawn pawnContorl;

    /// <summary>
    /// The pawn's last nonzero speed, kept here because the pawn's Stop zeroes its own.
    /// </summary>
    float moveSpeed;

    private void Start()
    {
        pawnContorl = GetComponent<IPawn>();
    }

    void Update()
    {
        if (pathfinding)
        {
            if (points.Count > 0)
            {
                // Each frame steps once toward the next corner, which stays queued until reached.
                MoveTo(points.Peek());
            }
        }
    }

    void MoveTo(Vector3 pathPoint)
    {
        //计算到达路径点的距离
        float dis = (pathPoint - transform.position).magnitude;
        // A point counts as reached when it is closer than one frame's step; at speed 4 and 0.02 s
        // that is 0.08 units.
        if (dis < moveSpeed * Time.deltaTime)
        {
            //走到路径点， 如果还有下一个点，跳到下一个点
            points.Dequeue();
            if (points.Count > 0)
            {
                // Recursion steers toward the next corner in the same frame.
                MoveTo(points.Peek());
            }
            //走完整条路径
            else
            {
                pathfinding = false;
                pawnContorl.Stop();
            }
            return;
        }

        Vector3 dir = (pathPoint - transform.position).normalized;
        pawnContorl.SetRotation( Quaternion.LookRotation(dir).eulerAngles.y );
        //朝路径走
        pawnContorl.Move(moveSpeed);
    }

    public void ResumePath()
    {
        if (points != null && points.Count > 0)
        {

            // The last queued corner is the destination, so the path is recomputed from the
            // current position.
            PathFind(points.ToArray()[points.Count - 1]);
        }
    }

    public void PathFind(Vector3 pos)
    {
        // A stopped pawn reports 0, so the speed cached from an earlier move is kept.
        if (pawnContorl.MoveSpeed > 0)
        {
            moveSpeed = pawnContorl.MoveSpeed;
        }
        points.Clear();
        NavMeshPath path = new NavMeshPath();
        // Area mask 1 admits only area 0.
        bool ret = NavMesh.CalculatePath(transform.position, pos, 1, path);
        points = new Queue<Vector3>(path.corners);
        if (ret && points.Count > 0)
        {
            pathfinding = true;
        }
        else
        {
            Debug.Log("PathFind ERROR!");
        }
    }

    public void CancelPathFind(bool clearData = true)
    {
        pathfinding = false;
        if (clearData)
            points.Clear();
    }
}
