/// <summary>
/// Buttons of a server alert, by the index PopupAlert passes to its callback: Action1 is the first
/// button shown, Action2 the second.
/// </summary>
public enum eButton
{
	Action1 = 0,
	Action2 = 1,
}
