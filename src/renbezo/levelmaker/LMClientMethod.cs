/*
 * Starts a path move from IIParam_Move settings. The points pass through Helper.ToWorldPoints with
 * the mover's transform, the move mode maps to an iTween loop type, and the motion uses a linear
 * ease over costTime.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core.PathCore;
using System;

namespace renbezo.levelmaker
{
    public static class LMClientMethod
    {
        public static void Move(this PathMove_T pathMove, IIParam_Move m, bool orienttopath = false, Action callback = null)
        {
            var points = Helper.ToWorldPoints(pathMove.transform, m.points);
            // Once keeps LoopType.none; Loop and Pingpong map to their iTween counterparts.
            iTween.LoopType lt = iTween.LoopType.none;
            if (m.moveMode == IIParam_Move.MoveModel.Loop)
            {
                lt = iTween.LoopType.loop;
            }
            else if (m.moveMode == IIParam_Move.MoveModel.Pingpong)
            {
                lt = iTween.LoopType.pingPong;
            }
            pathMove.Move_WorldPoints_Time(m.costTime, points, callback, orienttopath, iTween.EaseType.linear, lt);
        }
    }
}
