// Stand-in for Unity's engine (see README): VerticalLayoutGroup, holds its padding and spacing.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
