
/// <summary>
/// main's screen states beyond its own (BodyState 2 .. FitState 8).
/// </summary>
public static class MainPanelState
{
    /// <summary>
    /// The face-works panel.
    /// </summary>
    public const int faceworks = 9;
}
