/*
 * Gives SwitchBase_Control a Filter holding only the ColorBox item type, as a new array on each
 * read.
 */
using cytazo.indiegame;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class ColorBoxSwitch_Control : SwitchBase_Control
    { 
        protected override InteractItemType[] Filter
        {
            get { return new InteractItemType[]
                { InteractItemType.ColorBox }; }
        }
    }
}
