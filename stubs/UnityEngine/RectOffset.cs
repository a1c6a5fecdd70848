// Stand-in for Unity's engine (see README): RectOffset, the four paddings of a layout.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}
