/// <summary>
/// Run when a screen is left through its return button (UIBase.setReturn, UIManager.Return).
/// </summary>
public delegate void ReturnCallback();
