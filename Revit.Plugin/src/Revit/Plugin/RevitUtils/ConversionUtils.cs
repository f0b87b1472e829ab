/*
 * Static unit conversions between the feet and radians used internally by Revit and metric units
 * or degrees.
 */
namespace Revit.Plugin.RevitUtils
{
    public static class ConversionUtils
    {
        /// <summary>
        /// The methods below use their own literals, so assigning this public field does not change
        /// their results.
        /// </summary>
        public static double FEET_TO_MM = 304.8;

        /// <summary>
        /// This is an extension method. The factor is 1/304.8 rounded, so a round trip is not
        /// exact: 1000 mm gives 3.28084 ft, which gives 1000.000032 mm.
        /// </summary>
        public static double ConvertFromMMToFeet(this double inputMM) {
            return inputMM * 0.00328084;
        }

        public static double ConvertFromFeetToMM(double inputFeet) {
            return inputFeet * 304.8;
        }

        public static double ConvertFromFeetToM(double inputFeet) {
            return inputFeet * 0.3048;
        }

        /// <summary>
        /// The factor is 180/π; DegreeToRad divides by it, so the two functions are exact inverses
        /// apart from floating-point rounding.
        /// </summary>
        public static double RadToDegree(double inputRadian) {
            return inputRadian * 57.29577951308232;
        }

        public static double DegreeToRad(double inputDegree) {
            return inputDegree / 57.29577951308232;
        }

        /// <summary>
        /// The factor is 0.3048 cubed, and the square factor is 0.3048 squared. The reverse factors
        /// are their reciprocals, rounded.
        /// </summary>
        public static double CubicFeetToCubicMeter(double inputCubicFeet) {
            return inputCubicFeet * 0.0283168466;
        }

        public static double CubicMeterToCubicFeet(double inputCubicMeter)
        {
            return inputCubicMeter * 35.3146667;
        }

        public static double SquareFeetToSquareMeter(double inputSquareFeet) {
            return inputSquareFeet * 0.09290304;
        }

        public static double SquareMeterToSquareFeet(double inputSquareMeter) {
            return inputSquareMeter * 10.7639104;
        }
    }
}
