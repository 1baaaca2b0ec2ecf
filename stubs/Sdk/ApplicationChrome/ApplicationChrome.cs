// Stand-in for the ApplicationChrome helper (Android status and navigation bars): keeps the states
// the game sets. Headless: there are no bars.
public static class ApplicationChrome
{
    public enum States
    {
        Hidden,
        Visible,
        VisibleOverContent,
        TranslucentOverContent
    }

    public static States statusBarState { get; set; } = States.Visible;

    public static States navigationBarState { get; set; } = States.Visible;
}
