namespace Framework.Core
{
    /// <summary>
    /// How a view disappears. SCALE is the same animation as Scale, which is also the default.
    /// </summary>
    public enum AnimationHideType
    {
        Scale,
        SCALE = Scale,
        Alpha,
        BigToSmall,
        Bottom,
        FadeOut,
        Freeze,
        HideToBottom,
        PopDown,
        RightToLeft,
        Sink,
        ToLeft,
        ToScale,
        TranslateFromTopToBottom,
    }
}
