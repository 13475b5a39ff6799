/*
 * A view with only UIBase behaviour, registered and shown under its type name.
 */
using UnityEngine;

public class UI_Mask_SDK : UIBase
{
}
