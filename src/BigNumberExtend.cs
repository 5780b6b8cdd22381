using System;
using System.Globalization;

public static class BigNumberExtend
{
    // From a million up the text is mantissa E exponent.
    private const int c_plainDigits = 6;

    /// <summary>
    /// Text that BigNumber(string) reads back: below a million the value rounded to `digits`
    /// decimals ("600", "1.5"); from a million "1.23E+6", the mantissa rounded to `digits` decimals.
    /// </summary>
    public static string ToScientificString(this BigNumber n, int digits = 2)
    {
        if (n.exponent < c_plainDigits)
        {
            return Math.Round(n.ToDouble(), digits).ToString("0.##########", CultureInfo.InvariantCulture);
        }
        double m = Math.Round(n.mantissa, digits);
        long e = n.exponent;
        if (Math.Abs(m) >= 10)
        {
            m /= 10;
            e++;
        }
        return m.ToString("0.##########", CultureInfo.InvariantCulture) + "E+" + e;
    }

    /// <summary>
    /// A random number between min and max.
    /// </summary>
    public static BigNumber RandomRange(BigNumber min, BigNumber max)
    {
        return min + (max - min) * UnityEngine.Random.Range(0f, 1f);
    }
}
