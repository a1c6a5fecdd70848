/*
 * Checks that calculateAngle returns degrees and shifts a negative angle by 360.
 */
using Framework.Core;
using Xunit;

namespace Game.Tests
{
    public class CircleControlTests
    {
        [Fact]
        public void CalculateAngleIsDegreesAndNegativeIsShiftedBy360()
        {
            Assert.Equal(53.1301f, CircleControl.calculateAngle(3f, 4f), 3);
            // -53.1301 + 360 = 306.8699.
            Assert.Equal(306.8699f, CircleControl.calculateAngle(3f, -4f), 3);
        }
    }
}
