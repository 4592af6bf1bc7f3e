namespace Shield.EnumSet
{
    /// <summary>
    /// The forced tutorial's steps, in the order of the tutorialProgress the server stores.
    /// 7 (BUNDLE) and above mean the forced tutorial is over.
    /// </summary>
    public enum TutorialState
    {
        NONE = 0,
        BATTLE = 1,
        GACHA = 2,
        DECKEDIT = 3,
        ENHANCEMENT = 4,
        LIMITBREAK = 5,
        ACHIEVEMENT = 6,
        BUNDLE = 7,
        WEBVIEW = 8
    }
}
