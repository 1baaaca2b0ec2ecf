using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遊戲的反射介面，也是用來阻擋用戶操作
/// </summary>
public class UtilTouchCheck : Graphic {
}
