/// <summary>
/// Callback that receives whether a UI element has faded on.
/// </summary>
public delegate void UIposDelegate( bool _fadedOn );
