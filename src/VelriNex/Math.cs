/*
 * Helpers for large decimal values: Pow raises to a whole power by repeated squaring and caps the
 * result at eighteen nines, and FormatFiveLength shortens a value to one decimal place plus a
 * Japanese unit from formatUnit, one unit for each factor of 10000.
 */
using UnityEngine;

namespace VelriNex
{
    public static class Math
    {
        /// <summary>
        /// Indexed by FormatFiveLength's step count; index 1 means below 10000, and index 0 is
        /// never reached because steps starts at 1.
        /// </summary>
        public static string[] formatUnit = new string[]
        {
            "",
            "",
            "万",
            "億",
            "兆",
            "京",
            "垓",
            "秭",
            "穣",
            "溝",
            "澗",
            "正",
            "載",
            "極"
        };
        /// <summary>
        /// Pow(2,5) runs: ret 2 with n 4, x 4 with n 2, x 16 with n 1, then ret 32; n 0 returns 1,
        /// and the cap is checked after every step.
        /// </summary>
        public static decimal Pow(decimal x, ulong n)
        {
            decimal ret = new decimal(1);
            try
            {
                while (n > 0)
                {
                    if (n % 2 != 0)
                    {
                        ret *= x;
                        n--;
                    }
                    else
                    {
                        x *= x;
                        n >>= 1;
                    }
                    if (ret > 999999999999999999m)
                    {
                        ret = 999999999999999999m;
                        break;
                    }
                }
            }
            catch (System.OverflowException)
            {
                // x or ret passed decimal's range, far above the cap.
                ret = 999999999999999999m;
            }
            return ret;
        }

        /// <summary>
        /// 12345 divides to 1.2345 and then 0.00012345, so steps is 2; times 100000, floored,
        /// divided by 10 gives 1.2, shown as 1.2万, while 500 stays at steps 1 and shows 500.0.
        /// </summary>
        public static string FormatFiveLength(decimal x)
        {
            int steps = 0;

            do
            {
                steps++;
                x /= 10000;
            }
            while (System.Math.Floor(x) != 0);

            x *= 100000;
            x = System.Math.Floor(x);
            x /= 10;

            // Past the last unit, the number is returned with ? and no unit.
            if (formatUnit.Length <= steps)
                return x.ToString() + "?";
            else
                return x.ToString("0.0") + formatUnit[steps];
        }
    }
}
