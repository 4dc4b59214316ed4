/*
 * Float extensions for text formatting, angle normalization, converting math angles to compass
 * bearings, locating an angle within an arc and decimal rounding; the bearing and arc helpers
 * build on the 0-360 normalization.
 */
using UnityEngine;

namespace OrbCreationExtensions
{
    public static class FloatExtensions
    {
        public static string ToText(this float f)
        {
            return "" + f;
        }

        public static string ToStringWithDecimals(this float val, int decimals)
        {

            // Zero or negative decimals give a whole number; otherwise the F format, so 3.14159
            // with 2 gives "3.14".
            if (decimals <= 0) {
                return "" + Mathf.RoundToInt(val);
            }
            else {
                string format = "{0:F" + decimals + "}";
                return string.Format(format, val);
            }
        }

        /// <summary>
        /// Result lies in (-180, 180]: 190 gives -170 and -180 gives 180.
        /// </summary>
        public static float NormalizeAngle180(this float angle)
        {
            while (angle <= -180) angle += 360;
            while (angle > 180) angle -= 360;
            return angle;
        }

        /// <summary>
        /// Result lies in [0, 360): -30 gives 330.
        /// </summary>
        public static float NormalizeAngle360(this float angle)
        {
            while (angle < 0) angle += 360;
            while (angle >= 360) angle -= 360;
            return angle;
        }

        public static float RadiansToBearing(this float radians)
        {
            return (radians * Mathf.Rad2Deg).DegreesToBearing();
        }

        public static float DegreesToBearing(this float angle)
        {
            // Measures clockwise from 90: 0 gives 90, 90 gives 0, 180 gives 270.
            return (90f - angle).NormalizeAngle360();
        }

        public static float AbsoluteDifference(this float f, float degTo)
        {
            return Mathf.Abs(f - degTo);
        }

        public static float InverseLerpAngle(this float o, float a, float b)
        {
            a = a.NormalizeAngle360();
            b = b.NormalizeAngle360();

            // Shifts one end down 360 so the arc is the shorter one: 350 and 10 become -10 and 10.
            if (a - b > 180) a -= 360;
            if (b - a > 180) b -= 360;

            o = o.NormalizeAngle360();

            // For a=-10, b=10 and o=0 this gives (0+10)/20 = 0.5; an angle outside the arc, or a
            // equal to b, gives -1.
            if (a < b)
            {
                if (o >= a && o < b) return (o - a) / (b - a);
                if (o - 360 >= a && o - 360 < b) return (o - 360 - a) / (b - a);
            }

            if (a > b)
            {
                // When a is greater, the fraction is measured from b.
                if (o < a && o >= b) return (o - b) / (a - b);
                if (o - 360 < a && o - 360 >= b) return (o - 360 - b) / (a - b);
            }
            return -1;
        }

        public static float RoundToDecimals(this float input, int decimalPos)
        {
            // With 2, 3.14159 becomes 314.159, rounds to 314 and returns 3.14.
            float _mul = Mathf.Pow(10, decimalPos);
            input = Mathf.Round(input * _mul);
            return input / _mul;
        }
    }
}
