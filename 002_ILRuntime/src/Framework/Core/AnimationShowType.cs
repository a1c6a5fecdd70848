namespace Framework.Core
{
    /// <summary>
    /// How a view appears. SCALE is the same animation as Scale.
    /// </summary>
    public enum AnimationShowType
    {
        Scale,
        SCALE = Scale,
        Alpha,
        Bottom,
        FadeInAndScale,
        FromRight,
        Grow,
        PopUp,
        RightToLeft,
        SHOW_ZOOM_IN,
        ShowFromBottom,
        StartingAt,
        TranslateFromBottomToTop,
    }
}
