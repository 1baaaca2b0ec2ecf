/*
 * Graphic subclass that adds nothing to Graphic and also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIRaycastTarget : Graphic
{

}
