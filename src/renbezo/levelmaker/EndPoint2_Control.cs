/*
 * Adds no members, so it behaves exactly like EndPoint_Control.
 */
using DG.Tweening;
using cytazo.indiegame;
using UnityEngine;
using renbezo.storymaker;

namespace renbezo.levelmaker
{
    public class EndPoint2_Control : EndPoint_Control
    {
    }
}
