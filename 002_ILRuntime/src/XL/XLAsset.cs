namespace XL
{
    /// <summary>
    /// One loaded asset; asset is null when the file held nothing of the asked type.
    /// </summary>
    public class XLAsset
    {
        public UnityEngine.Object asset;
    }
}
