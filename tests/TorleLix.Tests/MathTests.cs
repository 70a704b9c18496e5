/*
 * Checks two temperature conversions at fixed points, to nine decimal places.
 */
using TorleLix.Evrelix.Math;
using Xunit;

namespace TorleLix.Tests
{
    public class MathTests
    {
        [Fact]
        public void TemperatureConverts()
        {
            Assert.Equal(212d, Temperature.CelsiusToFahrenheit(100d), 9);
            Assert.Equal(273.15d, Temperature.FahrenheitToKelvin(32d), 9);
        }
    }
}
