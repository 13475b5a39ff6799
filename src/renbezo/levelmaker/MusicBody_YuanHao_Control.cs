/*
 * Adds nothing to MusicBody_Control, whose sound follows the item's InnerData type.
 */
using UnityEngine;

namespace renbezo.levelmaker
{
    public class MusicBody_YuanHao_Control : MusicBody_Control
    {

    }
}
