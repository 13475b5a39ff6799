/*
 * Drives enemy patrol and idle turning with DOTween tweens. PathMoveControl turns to face each way
 * point and moves to it at speeds from GameSetting. It then stands for that point's wait time and
 * reverses direction at both ends of the path. StandRotateControl stands for an interval, turns by
 * the next angle in a repeating list, and then repeats. Each component keeps its current tween so
 * OnDestroy can kill it, and PathMoveControl also cancels its pending stand timer.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using renbezo.levelmaker;
using UnityEngine.SceneManagement;

namespace cytazo.indiegame
{
    public class PathMoveControl : MotionBase
    {
        Tweener curTween;
        /// <summary>
        /// Handle of the pending stand timer, kept so OnDestroy can cancel it.
        /// </summary>
        Coroutine timer;

        List<Vector3> wayPoints;
        List<float> standTimes;
        int index;

        public PathMoveControl()
        {

        }

        public void Move(IIParam_Move m)
        {
            animController = gameObject.GetComponent<AnimationController>();
            var points = Helper.ToWorldPoints(transform, m.points);
            Move(points, m.pointParams);
        }

        public void Move(List<Vector3> points, List<string> pointParams)
        {
            // A path needs at least two points; a shorter list is ignored and nothing moves.
            if (points.Count < 2)
            {
                return;
            }

            wayPoints = points;
            standTimes = new List<float>();
            for (int i = 0; i < wayPoints.Count; ++i)
            {
                // Each point gets a stand time in seconds; points beyond the end of pointParams
                // wait 0.
                if (i < pointParams.Count)
                {
                    standTimes.Add(float.Parse(pointParams[i]));
                }
                else
                {
                    standTimes.Add(0);
                }
            }

            // OnMove steps forward before moving, so starting at 0 makes wayPoints[1] the first
            // target; wayPoints[0] is only visited on the way back.
            index = 0;
            OnMove(true);
        }

        void OnMove(bool forward)
        {
            if (forward)
            {
                index++;
            }
            else
            {
                index--;
            }

            animController.CrossAnimation(EnemyAnimationType.walk, WrapMode.Loop, 0, 0.5f, 1);

            // Both tweens are speed based, so the settings are rates rather than durations, and
            // the move starts only after the turn has completed.
            curTween = transform.DOLookAt(wayPoints[index], GameSetting.Instance.enemyTurnSpeed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
            {
                curTween = transform.DOMove(wayPoints[index], GameSetting.Instance.enemyWalkSpeed).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() =>
                {
                    animController.CrossAnimation(EnemyAnimationType.stand, WrapMode.Loop, 0, 0.5f, 1);

                    // With 3 points the order is 1, 2, then back to 1 and 0, then forward again.
                    // Middle points keep the current direction, and the end points force it to
                    // reverse.
                    timer = CustomerUpdateMono.Instance.SetTimer(standTimes[index], () => {
                        if (index == wayPoints.Count - 1)
                        {
                            OnMove(false);
                        }
                        else if (index == 0)
                        {
                            OnMove(true);
                        }
                        else
                        {
                            OnMove(forward);
                        }
                    }, false);
                });
            });
        }

        void OnDestroy()
        {
            // The timer is cancelled only while CustomerUpdateMono still exists.
            if (CustomerUpdateMono.Instance)
            {
                CustomerUpdateMono.Instance.CancelTimer(timer);
            }

            if (curTween != null)
            {
                curTween.Kill();
            }
        }
    }

    public class StandRotateControl : MotionBase
    {
        Tweener curTween;
        /// <summary>
        /// The angles are relative turns; dequeuing and re-enqueuing cycles through them in order
        /// without end.
        /// </summary>
        Queue<float> angles = new Queue<float>();
        float interval;

        public StandRotateControl()
        {
        }

        public void Rotate(float interval, string angleStr)
        {
            animController = gameObject.GetComponent<AnimationController>();

            this.interval = interval;

            var sAngle = angleStr.Split(',');
            angles.Clear();
            foreach (var angle in sAngle)
            {
                // Parsed with the invariant culture, so "90,-45" yields 90 and -45 whatever the
                // device locale.
                angles.Enqueue(float.Parse(angle, CultureInfo.InvariantCulture));
            }

            animController.CrossAnimation(EnemyAnimationType.stand, WrapMode.Loop, 0, 0.5f, 1);

            Invoke("OnRotate", interval);
        }

        void OnRotate()
        {
            animController.CrossAnimation(EnemyAnimationType.walk, WrapMode.Loop, 0, 0.5f, 1);

            var euler = transform.eulerAngles;
            var angle = angles.Dequeue();
            angles.Enqueue(angle);
            // The turn is relative to the current facing. For example, facing 350 with angles
            // 20,-20, the first turn targets 370 (that is, 10) and the next one returns to 350.
            euler.y += angle;

            // RotateMode.Fast takes the shortest way round, so a listed turn of 270 is carried out
            // as -90.
            curTween = transform.DORotate(euler, GameSetting.Instance.enemyTurnSpeed, RotateMode.Fast).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
            {
                animController.CrossAnimation(EnemyAnimationType.stand, WrapMode.Loop, 0, 0.5f, 1);

                // Scheduling the next turn only after this one completes gives a cycle of stand,
                // turn, stand that lasts as long as the object exists.
                Invoke("OnRotate", interval);
            });
        }

        void OnDestroy()
        {
            if (curTween != null)
            {
                curTween.Kill();
            }
        }
    }
}
