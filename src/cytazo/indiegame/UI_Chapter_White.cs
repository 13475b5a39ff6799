/*
 * Variant of UI_Chapter with no added code, used for all other chapters.
 */
using UnityEngine;

namespace cytazo.indiegame
{
    public class UI_Chapter_White : UI_Chapter
    {

    }
}
