// Stand-in for Unity's engine (see README): HorizontalLayoutGroup, holds its padding and spacing.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
