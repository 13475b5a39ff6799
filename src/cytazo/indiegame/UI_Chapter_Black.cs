/*
 * Variant of UI_Chapter with no added code, used for chapters 1, 3 and 6.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class UI_Chapter_Black : UI_Chapter
    {

    }
}
