using Framework.Core;
using Xunit;

namespace Game.Tests
{
    public class CircleControlTests
    {
        [Fact]
        public void CalculateAngleIsSineAndNegativeIsShiftedBy360()
        {
            Assert.Equal(0.8f, CircleControl.calculateAngle(3f, 4f), 4);
            Assert.Equal(359.2f, CircleControl.calculateAngle(3f, -4f), 3);
        }
    }
}
