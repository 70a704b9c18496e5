/*
 * Converts temperatures among Celsius, Fahrenheit, Kelvin and Rankine using stateless one-line
 * formulas, each combining a 9/5 or 5/9 factor with an offset.
 */
using System;

namespace TorleLix.Evrelix.Math
{
    /// <summary>
    /// Contains functions for temperature conversions
    /// </summary>
    public static class Temperature
    {
        public static double CelsiusToFahrenheit(double value) { return (value * 9d / 5d + 32d); }
        public static double CelsiusToKelvin(double value) { return (value + 273.15d); }
        /// <summary>
        /// Shifts to Kelvin before scaling, so 0 °C gives 273.15 × 9/5 = 491.67.
        /// </summary>
        public static double CelsiusToRankine(double value) { return (value + 273.15d) * 9d / 5d; }

        public static double FahrenheitToCelsius(double value) { return ((value - 32d) * 5d / 9d); }
        /// <summary>
        /// Adding 459.67 first measures from absolute zero, so 32 °F gives 491.67 × 5/9 = 273.15.
        /// </summary>
        public static double FahrenheitToKelvin(double value) { return ((value + 459.67d) * 5d / 9d); }
        public static double FahrenheitToRankine(double value) { return (value + 459.67d); }

        public static double KelvinToCelsius(double value) { return (value - 273.15d); }
        public static double KelvinToFahrenheit(double value) { return (value * 9d / 5d - 459.67d); }
        public static double KelvinToRankine(double value) { return (value * 9d / 5d); }

        /// <summary>
        /// 491.67 is the Rankine value of 0 °C, so 491.67 maps to 0.
        /// </summary>
        public static double RankineToCelsius(double value) { return ((value - 491.67d) * 5d / 9d); }
        public static double RankineToFahrenheit(double value) { return (value - 459.67d); }
        public static double RankineToKelvin(double value) { return (value * 5d / 9d); }

    }
}
