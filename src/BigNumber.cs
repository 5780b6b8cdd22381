using System;
using System.Globalization;

/// <summary>
/// A number far past double's range: mantissa (0, or 1 to below 10 in size) times ten to the
/// exponent. Operators return new objects, so a value held by the player is never changed by
/// arithmetic on it. The public fields are what the records save.
/// </summary>
public class BigNumber
{
    // Past this many powers of ten apart the smaller addend is lost in the mantissa's precision.
    private const int c_maxDigits = 17;

    public double mantissa;
    public long exponent;

    public BigNumber()
    {
    }

    public BigNumber(double value)
    {
        Set(value, 0);
    }

    public BigNumber(BigNumber other)
    {
        if (other != null)
        {
            mantissa = other.mantissa;
            exponent = other.exponent;
        }
    }

    /// <summary>
    /// Takes table and record text: "305", "0.5", "1.5E6", "7.09E+51". Null or empty gives zero.
    /// </summary>
    public BigNumber(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        value = value.Trim();
        int e = value.IndexOfAny(new[] { 'E', 'e' });
        if (e < 0)
        {
            Set(double.Parse(value, CultureInfo.InvariantCulture), 0);
        }
        else
        {
            Set(double.Parse(value.Substring(0, e), CultureInfo.InvariantCulture),
                long.Parse(value.Substring(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
        }
    }

    private static BigNumber Make(double m, long e)
    {
        BigNumber n = new BigNumber();
        n.Set(m, e);
        return n;
    }

    private void Set(double m, long e)
    {
        if (m == 0 || double.IsNaN(m) || double.IsInfinity(m))
        {
            mantissa = 0;
            exponent = 0;
            return;
        }
        int shift = (int)Math.Floor(Math.Log10(Math.Abs(m)));
        m /= Math.Pow(10, shift);
        e += shift;
        // Rounding in the division can leave 9.999.. as 10 or 0.999.. below 1.
        if (Math.Abs(m) >= 10)
        {
            m /= 10;
            e++;
        }
        else if (Math.Abs(m) < 1)
        {
            m *= 10;
            e--;
        }
        mantissa = m;
        exponent = e;
    }

    public bool IsZero()
    {
        return mantissa == 0;
    }

    /// <summary>
    /// A new number without the fractional part.
    /// </summary>
    public BigNumber IntegerNumber
    {
        get
        {
            if (exponent >= c_maxDigits)
            {
                return new BigNumber(this);
            }
            return new BigNumber(Math.Truncate(ToDouble()));
        }
    }

    /// <summary>
    /// This number raised to a whole power (power 0 gives 1).
    /// </summary>
    public BigNumber Power(int power)
    {
        if (power == 0)
        {
            return new BigNumber(1);
        }
        if (IsZero())
        {
            return new BigNumber(0);
        }
        // log10 of the result, split into a whole exponent and the mantissa's fraction.
        double log = (Math.Log10(Math.Abs(mantissa)) + exponent) * power;
        double whole = Math.Floor(log);
        double sign = mantissa < 0 && power % 2 != 0 ? -1 : 1;
        return Make(sign * Math.Pow(10, log - whole), (long)whole);
    }

    /// <summary>
    /// The value as a double: infinity past double's range.
    /// </summary>
    public double ToDouble()
    {
        if (exponent > 308)
        {
            return mantissa * double.PositiveInfinity;
        }
        if (exponent < -308)
        {
            return 0;
        }
        return mantissa * Math.Pow(10, exponent);
    }

    public static implicit operator BigNumber(double value)
    {
        return new BigNumber(value);
    }

    public static BigNumber operator +(BigNumber a, BigNumber b)
    {
        if (a.IsZero()) return new BigNumber(b);
        if (b.IsZero()) return new BigNumber(a);
        long diff = a.exponent - b.exponent;
        if (diff > c_maxDigits) return new BigNumber(a);
        if (diff < -c_maxDigits) return new BigNumber(b);
        if (diff >= 0)
        {
            return Make(a.mantissa + b.mantissa / Math.Pow(10, diff), a.exponent);
        }
        return Make(b.mantissa + a.mantissa / Math.Pow(10, -diff), b.exponent);
    }

    public static BigNumber operator -(BigNumber a)
    {
        return Make(-a.mantissa, a.exponent);
    }

    public static BigNumber operator -(BigNumber a, BigNumber b)
    {
        return a + -b;
    }

    public static BigNumber operator *(BigNumber a, BigNumber b)
    {
        return Make(a.mantissa * b.mantissa, a.exponent + b.exponent);
    }

    public static BigNumber operator /(BigNumber a, BigNumber b)
    {
        if (b.IsZero())
        {
            throw new DivideByZeroException("BigNumber divided by zero");
        }
        return Make(a.mantissa / b.mantissa, a.exponent - b.exponent);
    }

    private static int Compare(BigNumber a, BigNumber b)
    {
        int sa = Math.Sign(a.mantissa);
        int sb = Math.Sign(b.mantissa);
        if (sa != sb) return sa.CompareTo(sb);
        if (sa == 0) return 0;
        if (a.exponent != b.exponent)
        {
            return a.exponent > b.exponent ? sa : -sa;
        }
        return a.mantissa.CompareTo(b.mantissa);
    }

    public static bool operator >(BigNumber a, BigNumber b)
    {
        return Compare(a, b) > 0;
    }

    public static bool operator <(BigNumber a, BigNumber b)
    {
        return Compare(a, b) < 0;
    }

    public static bool operator >=(BigNumber a, BigNumber b)
    {
        return Compare(a, b) >= 0;
    }

    public static bool operator <=(BigNumber a, BigNumber b)
    {
        return Compare(a, b) <= 0;
    }

    public static bool operator ==(BigNumber a, BigNumber b)
    {
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return ReferenceEquals(a, b);
        }
        return Compare(a, b) == 0;
    }

    public static bool operator !=(BigNumber a, BigNumber b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is BigNumber other && this == other;
    }

    public override int GetHashCode()
    {
        return mantissa.GetHashCode() ^ exponent.GetHashCode();
    }

    public override string ToString()
    {
        return this.ToScientificString();
    }
}
