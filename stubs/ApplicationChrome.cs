// Stand-in for the ApplicationChrome status-bar plug-in (Android status and navigation bar): keeps the values the app sets.
public static class ApplicationChrome
{
    public enum States
    {
        Visible,
        TranslucentOverContent
    }

    public static uint statusBarColor;
    public static uint navigationBarColor;
    public static States statusBarState = States.Visible;
}
