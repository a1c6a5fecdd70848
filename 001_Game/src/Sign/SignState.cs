namespace Game.Sign
{
    /// <summary>
    /// Signed is 0, so an unset state reads as already signed.
    /// </summary>
    public enum SignState {
        Signed,      // 已签到
        CanSign,     // 当天可签到
        CanNotSign,  // 当天不可签到
    }
}
