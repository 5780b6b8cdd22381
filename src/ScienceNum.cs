/*
 * A signed big integer stored as a list of decimal digits, least significant first, with a
 * separate sign flag. The constructors and Init fill that list from an int, from a float mantissa
 * with a power of ten (keeping at most four significant digits), or from text. Add does
 * digit-by-digit addition or subtraction, chosen by the signs and magnitudes. Subtract, both
 * Multiply overloads and the operators all build on Add, working on copies. Multiplying by a float
 * turns the factor into an integer with extra digits and drops them afterwards. Dividing by
 * another ScienceNum gives only an approximate float ratio.
 */
using System.Collections.Generic;
using UnityEngine;

#region ScienceNum
public struct ScienceNum
{
    /// <summary>
    /// The count of extra decimal digits Multiply keeps from a float factor. It is also how many
    /// digits after the leading one Init takes from a mantissa.
    /// </summary>
    private const int c_accuracy = 3; // 乘法运算精度
    /// <summary>
    /// Each entry is a digit 0-9 and index 0 is the units, so 305 is [5,0,3]. A null or empty list
    /// means zero. The comparisons rely on there being no high zeros.
    /// </summary>
    public List<int> num;
    /// <summary>
    /// A default value has a null list and isPositive false; IsZero treats it as zero.
    /// </summary>
    public bool isPositive;

    /// <summary>
    /// Adds into a copy of num1, so neither argument changes.
    /// </summary>
    public static ScienceNum Add(ScienceNum num1, ScienceNum num2) 
    {
        ScienceNum temp = new ScienceNum(num1);
        temp.Add(num2);
        return temp;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="scienNum"></param>
    public ScienceNum(ScienceNum scienNum) 
    {
        // A null source list gives an empty list, which reads as zero.
        num = new List<int>();
        if (scienNum.num != null)
        {
            num.AddRange(scienNum.num);
        }
        isPositive = scienNum.isPositive;
    }

    /// <summary>
    /// 数列初始化
    /// </summary>
    /// <param name="baseNum">double 仅精确到小数点后1位</param>
    /// <param name="power"></param>
    public ScienceNum(float baseNum, int power, bool isPositive = true) 
    {
        // Example: 1.5 with power 6 gives [0,0,0,0,0,5,1], which is 1500000.
        this.isPositive = isPositive;
        num = new List<int>();
        Init(baseNum, power, isPositive);
    }

    /// <summary>
    /// 字符串初始化
    /// </summary>
    /// <param name="value"></param>
    public ScienceNum(string value) 
    {
        // Takes a plain int ("305") or a mantissa with an exponent ("1.5E6" goes to Init(1.5, 6)).
        // Null or empty gives zero. The mantissa is read with a dot as decimal mark, whatever the
        // culture; bad text throws.
        isPositive = true;
        num = new List<int>();

        if (string.IsNullOrEmpty(value))
        {
            Init(0);
            return;
        }

        if (!value.Contains("E"))
        {
            int n = int.Parse(value);
            Init(n);
        }
        else // 带有e的科学数字, 如1.1E6
        {
            string[] arr = value.Split('E');
            // Text with more than one "E", such as "1E2E3", is logged and left as zero.
            if (arr == null || arr.Length > 2)
            {
                Debug.LogError("ScienceNum is Wrong ==" + value);
                return;
            }
            else if (arr.Length == 1)
            {
                Init(int.Parse(arr[0]));
            }
            else if (arr.Length == 2)
            {
                float num = float.Parse(arr[0], System.Globalization.CultureInfo.InvariantCulture);
                // The sign comes from the mantissa. "-2E3" gives [0,0,0,2], a magnitude of 2000,
                // with isPositive false.
                Init(Mathf.Abs(num), int.Parse(arr[1]), num >= 0);
            }
        }
    }

    public ScienceNum(int num) 
    {
        this.num = new List<int>();
        isPositive = true;
        Init(num);
    }

    /// <summary>
    /// Keeps up to c_accuracy+1 leading digits and fills lower ones with zero. Example: 1.2345 with
    /// power 6 gives 1234 then [0,0,0,4,3,2,1], which is 1234000. Only power+1 digits are written,
    /// so baseNum should be under 10. Power below 0 gives zero. High zeros left by a mantissa below
    /// one are trimmed: 0.5 with power 3 gives [0,0,5].
    /// </summary>
    private void Init(float baseNum, int power, bool isPositive = true)
    {
        this.isPositive = isPositive;
        // The scale is capped at 10^3. For power 10 with 1.2, baseNumber is 1200 and only
        // positions 7 to 10 take its digits. The seven positions below them are zero, giving
        // 1.2E10.
        int baseNumber = (int)(baseNum * Mathf.Pow(10, Mathf.Min(power, c_accuracy))); // 最多3位数精度
        num = new List<int>();
        for (int i = 0; i < power + 1; i++)
        {
            if (power - i < c_accuracy + 1)
            {
                num.Add(baseNumber % 10);
                baseNumber /= 10;
            }
            else
            {
                num.Add(0);
            }
        }
        while (num.Count > 0 && num[num.Count - 1] == 0)
        {
            num.RemoveAt(num.Count - 1);
        }
    }

    /// <summary>
    /// 按int值初始化
    /// </summary>
    /// <param name="num"></param>
    private void Init(int num)
    {
        // 305 gives [5,0,3]; zero gives an empty list. A negative input keeps its sign in
        // isPositive and stores the digits of its absolute value.
        this.num = new List<int>();
        isPositive = num >= 0;
        num = Mathf.Abs(num);
        for (; num > 0; num /= 10)
        {
            int unit = num % 10;
            this.num.Add(unit);
        }
    }

    // 加法, 线与线并行
    public void Add(ScienceNum scienceNum)
    {
        // Adding zero returns at once, which also stops a zero from changing this value's sign.
        if (scienceNum.IsZero())
        {
            return;
        }
        // A default value counts as zero, so the result is simply the other operand.
        if (num == null)
        {
            // Takes a copy of the other value's digits and its sign.
            num = new List<int>(scienceNum.num);
            isPositive = scienceNum.isPositive;
        }
        else if (isPositive == scienceNum.isPositive)
        {
            // Same signs: the magnitudes are added with carry. [9,9] plus [2] gives 1 carry 1,
            // then 0 carry 1, and the carry is appended: [1,0,1], which is 101.
            int nextLevel = 0;
            for (int i = 0; i < Mathf.Max(scienceNum.num.Count, num.Count); i++)
            {
                int currValue = 0;
                if (num.Count > i)
                {
                    currValue += num[i];
                }
                if (scienceNum.num.Count > i)
                {
                    currValue += scienceNum.num[i];
                }
                currValue += nextLevel;
                nextLevel = currValue / (10);
                if (num.Count > i)
                {
                    num[i] = currValue % (10);
                }
                else
                {
                    num.Add(currValue % (10));
                }
            }
            // 数组长度不够拓展数组
            for (; nextLevel > 0; nextLevel /= 10)
            {
                num.Add(nextLevel % 10);
            }
        }
        else if (CompireNum(scienceNum) == CompireResult.Less)//变为减法
        {
            isPositive = scienceNum.isPositive;
            bool low = false;
            for (int i = 0; i < scienceNum.num.Count; i++)
            {
                int curr = 0;
                if (num.Count > i)
                {
                    curr += num[i];
                }
                else
                {
                    num.Add(0);
                }
                curr = curr + (low ? 1 : 0);
                if (scienceNum.num[i] >= curr)
                {
                    num[i] = scienceNum.num[i] - curr;
                    low = false;
                }
                else
                {
                    num[i] = 10 + scienceNum.num[i] - curr;
                    low = true;
                }
            }
        }
        else
        {
            //减法
            bool low = false;
            for (int i = 0; i < num.Count; i++)
            {
                int curr = 0;
                if (num.Count > i && scienceNum.num.Count > i)
                {
                    curr += scienceNum.num[i];
                }

                curr = curr + (low ? 1 : 0);
                if (num[i] >= curr)
                {
                    num[i] = num[i] - curr;
                    low = false;
                }
                else
                {
                    num[i] = 10 + num[i] - curr;
                    low = true;
                }
            }

        }
        //清除无意义的0
        bool end = false;
        // High zeros are removed so the length test in CompireNum stays valid; a zero result ends
        // as an empty list.
        while (!end && num != null && num.Count > 0)
        {
            if (num[num.Count - 1] == 0)
            {
                num.RemoveAt(num.Count - 1);
            }
            else
            {
                end = true;
            }
        }
    }

    // 减法
    public void Subtract(ScienceNum scienceNum)
    {
        // The argument is negated on a copy through Multiply(-1), so it stays unchanged, and then
        // added.
        ScienceNum tmpScienceNum = new ScienceNum(scienceNum);
        tmpScienceNum.Multiply(-1);
        Add(tmpScienceNum);
    }

    // 乘法
    public void Multiply(float value)
    {
        float abs_value = Mathf.Abs(value);
        int power = 0;
        // The factor's magnitude is scaled to an integer. Its digits are shifted left until it is
        // at least 1, then three more times, with power counting every shift. For 0.25 this gives
        // 2.5 at power 1, then 2500 at power 4.
        while (abs_value > 0 && abs_value < 1)
        {
            abs_value *= 10;
            power++;
        }
        for (int i = 0; i < c_accuracy; i++)
        {
            abs_value *= 10;
            power++;
        }
        int new_value = 0;
        try
        {
            // Convert.ToInt32 rounds to the nearest integer. A factor large enough that the scaled
            // value exceeds int range, such as 3,000,000 (scaled to 3E9), throws. That error is
            // logged and new_value stays 0.
            new_value = System.Convert.ToInt32(abs_value);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Value :" + value);
            Debug.LogError("abs_value :" + abs_value);
            Debug.LogError(ex);
        }
        if (num == null)
        {
            num = new List<int>();
        }
        if (value != 0)
        {
            // Digit-by-digit multiplication. For each digit of new_value, from the lowest up, a
            // copy of the old digits is multiplied by it, shifted to that digit's place and added.
            // For 123 × 0.25 the scaled factor is 2500: 123×5 shifted two places gives 61500, and
            // 123×2 shifted three gives 246000, for 307500 in all.
            ScienceNum tmpThis = new ScienceNum(this);
            num.Clear();
            num.Add(0);
            //小时候学的乘法，一位一位乘再相加。
            int bitNum = 0;
            while (new_value > 0)
            {
                ScienceNum tmpNum = MuiltiplyUnit(tmpThis, new_value % 10);
                for (int i = bitNum; i > 0; i--)
                {
                    tmpNum.num.Insert(0, 0);
                }
                Add(tmpNum);
                new_value = new_value / 10;
                bitNum++;
            }
            // A negative factor flips the sign after the magnitude is built.
            if (value < 0)
            {
                isPositive = !isPositive;
            }
        }
        else
        {
            num.Clear();
            num.Add(0);
        }

        // Removing the lowest power digits divides by 10^power and truncates. 307500 with power 4
        // becomes 30, where 123 × 0.25 is 30.75.
        while (power > 0 && num != null && num.Count > 0)
        {
            num.RemoveAt(0);
            power--;
        }
    }

    //  除法
    public void Division(float value)
    {
        // 计算上可能会出现精度问题
        if (value == 0)
        {
            // Zero is logged, and the call goes on with the reciprocal of zero.
            Debug.LogError("不能除0");
        }
        // Division is done as multiplication by the reciprocal, with Multiply's precision. 10
        // divided by 3 multiplies by 0.3333333, scaled to 3333, giving 3.
        value = 1 / value;
        Multiply(value);
    }

    //除法
    public float Division(ScienceNum scienceNum)
    {
        //和二值相除
        int power = 0;
        // The ratio of magnitudes is approximated from the top three digits of each value, scaled
        // by their difference in digit count. Signs are ignored. Example: 12345 / 300 gives a
        // power of 2, with top parts 123 and 300; 12300/300 is 41.0, where the exact ratio is
        // 41.15.
        if (num == null)
        {
            if (scienceNum.num == null)
            {
                power = 0;
            }
            else
            {
                power = 0 - scienceNum.num.Count;
            }
        }
        else
        {
            if (scienceNum.num == null)
            {
                power = num.Count;
            }
            else
            {
                power = num.Count - scienceNum.num.Count;
            }
        }
        // 相差3位数, 则大致认为结果为0
        if (power > 3)
        {
            // When this value has more than three digits more than the divisor, 10000 is returned.
            // When it has more than three fewer, 0 is returned.
            return 10000f;
        }
        else if (power < -3)
        {
            return 0f;
        }
        int num1 = GetForwardNum(3);
        // Short top parts are padded to three digits, so 12 becomes 120; the power term accounts
        // for the difference.
        while (num1 != 0 && num1 < 100)
        {
            num1 *= 10;
        }

        int num2 = scienceNum.GetForwardNum(3);
        while (num2 != 0 && num2 < 100)
        {
            num2 *= 10;
        }

        if (power > 0)
        {
            for (int i = 0; i < power; i++)
            {
                num1 *= 10;
            }
        }
        else
        {
            for (int i = 0; i < -power; i++)
            {
                num2 *= 10;
            }
        }
        // A zero divisor returns 0.
        if (num2 == 0)
        {
            return 0f;
        }
        return num1 / (float)num2;
    }


    /// <summary>
    /// Two zeros are equal whatever their signs; otherwise opposite signs are decided by sign alone.
    /// </summary>
    public CompireResult Compire(ScienceNum scienceNum)
    {
        if (IsZero() && scienceNum.IsZero())
        {
            return CompireResult.Equal;
        }
        if (isPositive)
        {
            if (scienceNum.isPositive == false)
            {
                return CompireResult.Greater;
            }

            // For two positive values, the magnitude order is the answer.
            CompireResult result = CompireNum(scienceNum);
            switch (result)
            {
                case CompireResult.Greater:
                    return CompireResult.Greater;
                case CompireResult.Less:
                    return CompireResult.Less;
                case CompireResult.Equal:
                    return CompireResult.Equal;
                default:
                    break;
            }

        }
        else
        {
            if (scienceNum.isPositive == true)
            {
                return CompireResult.Less;
            }
            // 相加之后大于0

            CompireResult result = CompireNum(scienceNum);
            // For two negative values, the magnitude order is reversed, so -5 compared with -3
            // gives Less.
            switch (result)
            {
                case CompireResult.Greater:
                    return CompireResult.Less;
                case CompireResult.Less:
                    return CompireResult.Greater;
                case CompireResult.Equal:
                    return CompireResult.Equal;
                default:
                    break;
            }
        }
        return CompireResult.Equal;
    }

    //乘法
    public void Multiply(ScienceNum s2)
    {
        // A zero value stays as it is.
        if (IsZero())
        {
            return;
        }
        // Each digit of a copy of this value scales s2 through the float Multiply, is shifted to
        // its place and is added into the cleared list. 12 × 34 gives 34×2 = 68, plus 34×1 shifted
        // once = 340, for 408.
        ScienceNum temp = new ScienceNum(this);
        num.Clear();
        for (int i = 0; i < temp.num.Count; i++)
        {
            int bit = temp.num[i];//本位数值
            int move = i;//1000换成N位数向后补0
            ScienceNum tempResult = s2 * bit;
            for (int j = 0; j < move; j++)
            {
                tempResult.num.Insert(0, 0);
            }
            Add(tempResult);
        }
        // The sign is set last from both signs, since the additions above carry s2's sign.
        isPositive = temp.isPositive == s2.isPositive;
    }

    // 运算符操作重载
    public static ScienceNum operator +(ScienceNum a, ScienceNum b)
    {
        // Every operator works on a copy, so its operands stay unchanged.
        ScienceNum tmpScienceNum = new ScienceNum(a);
        tmpScienceNum.Add(b);
        return tmpScienceNum;
    }

    public static ScienceNum operator -(ScienceNum a)
    {
        // Only the sign flag flips; two zeros still compare equal whatever their signs.
        ScienceNum tempScienceNum = new ScienceNum(a);
        tempScienceNum.isPositive = !a.isPositive;
        return tempScienceNum;
    }
    public static ScienceNum operator -(ScienceNum a, ScienceNum b)
    {
        ScienceNum tmpScienceNum = new ScienceNum(a);
        tmpScienceNum.Subtract(b);
        return tmpScienceNum;
    }

    public static ScienceNum operator *(ScienceNum a, float d)
    {
        ScienceNum tmpScienceNum = new ScienceNum(a);
        tmpScienceNum.Multiply(d);
        return tmpScienceNum;
    }

    public static ScienceNum operator *(float d, ScienceNum a)
    {
        ScienceNum tmpScienceNum = new ScienceNum(a);
        tmpScienceNum.Multiply(d);
        return tmpScienceNum;
    }

    public static ScienceNum operator *(ScienceNum a, ScienceNum b)
    {
        ScienceNum tmpScienceNum = new ScienceNum(a);
        tmpScienceNum.Multiply(b);
        return tmpScienceNum;
    }

    public static ScienceNum operator /(ScienceNum a, float d)
    {
        ScienceNum tmpScienceNum = new ScienceNum(a);
        tmpScienceNum.Division(d);
        return tmpScienceNum;
    }
    /// <summary>
    /// 除法
    /// </summary>
    /// <param name="a"></param>
    /// <param name="d"></param>
    /// <returns></returns> 因为返回结果只是用于和幸运值的进行概率计算
    public static float operator /(ScienceNum a, ScienceNum d)
    {
        ScienceNum tmpScienceNum = new ScienceNum(a);
        return tmpScienceNum.Division(d);
    }

    public static bool operator ==(ScienceNum lhs, ScienceNum rhs)
    {
        // Equality goes through Compire, so a default value equals new ScienceNum(0).
        return lhs.Compire(rhs) == CompireResult.Equal;
    }

    public override bool Equals(object obj)//必须重写代替==运算符,要不然会给警告
    {

        if (obj.GetType() != typeof(ScienceNum))
        {
            return false;
        }
        // Equal by value through Compire, which matches how GetHashCode treats zeros.
        return Compire((ScienceNum)obj) == CompireResult.Equal;
    }

    public static bool operator !=(ScienceNum lhs, ScienceNum rhs)
    {
        return lhs.Compire(rhs) != CompireResult.Equal;
    }

    public static bool operator >(ScienceNum a, ScienceNum b)
    {
        return a.Compire(b) == CompireResult.Greater;
    }

    public static bool operator <(ScienceNum a, ScienceNum b)
    {
        return a.Compire(b) == CompireResult.Less;
    }

    public static bool operator <=(ScienceNum a, ScienceNum b)
    {
        // <= and >= are the negations of > and <.
        return a.Compire(b) != CompireResult.Greater;
    }

    public static bool operator >=(ScienceNum a, ScienceNum b)
    {
        return a.Compire(b) != CompireResult.Less;
    }

    /// <summary>
    /// 移除。不考虑符号
    /// </summary>
    /// <param name="num"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
    private CompireResult CompireNum(ScienceNum scienceNum)
    {
        // Compares magnitudes only. It assumes no high zeros, so a longer list means a larger
        // number: [0,1] (10) beats [9]. A null list counts as empty.
        int count = num == null ? 0 : num.Count;
        int otherCount = scienceNum.num == null ? 0 : scienceNum.num.Count;
        if (count > otherCount)
        {
            return CompireResult.Greater;
        }
        else if (count < otherCount)
        {
            return CompireResult.Less;
        }

        // For equal lengths, the digits are scanned from the top down and the first difference
        // decides. [3,4] (43) against [9,3] (39) gives Greater at the top digit.
        for (int i = otherCount - 1; i >= 0; i--)
        {
            if (num[i] > scienceNum.num[i])
            {
                return CompireResult.Greater;
            }
            else if (num[i] < scienceNum.num[i])
            {
                return CompireResult.Less;
            }
        }

        return CompireResult.Equal;
    }

    /// <summary>
    /// Multiplies a copy of the given digits by one digit, with carry, keeping the source's sign.
    /// [9,9] × 7 gives 3 carry 6, then 69, which is 9 carry 6: [3,9,6], which is 693. A unit of 0
    /// returns an empty zero.
    /// </summary>
    private ScienceNum MuiltiplyUnit(ScienceNum num, int unit)
    {
        if (unit == 0)
        {
            return new ScienceNum(0);
        }
        ScienceNum scienceNum = new ScienceNum(num);
        int next = 0;//是否末尾的数进位
        for (int i = 0; i < scienceNum.num.Count; i++)
        {
            int curr = scienceNum.num[i] * unit + next;
            next = curr / 10;
            scienceNum.num[i] = curr % 10;
        }
        if (next > 0)
        {
            scienceNum.num.Add(next);
        }
        return scienceNum;
    }

    /// <summary>
    /// 整数部分的显示格式解析
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return GetString();
    }
    public string GetString()
    {
        // Up to four digits print in full, with high zeros skipped and "0" when none remain. From
        // five digits on, it prints the top digit, a dot, the next three digits and "E" followed
        // by count minus one, so 1234567 prints as 1.234E6 without rounding.
        string result = "";
        if (num == null || num.Count == 0)
        {
            return "0";
        }
        int count = num.Count;
        if (num.Count < 5)
        {
            bool end = false;
            for (int i = 0; i < count; i++)
            {
                int current = num[count - i - 1];
                if (end)
                {
                    result += current;
                }
                else
                {
                    if (current > 0)
                    {
                        end = true;
                        result += current;
                    }
                }
            }
            if (result == "")
            {
                result = "0";
            }

            if (!isPositive)
            {
                result = "-" + result;
            }
            return result;
        }

        result += num[count - 1];
        result += ".";

        string suff = "";
        bool ending = false;
        for (int j = 2; j < 5; j++)
        {
            if (!ending)
            {
                suff += num[count - j];
                ending = false;
            }
        }
        result += suff;
        result += "E";
        result += (count - 1).ToString();

        if (result == "")
        {
            result = "0";
        }

        if (!isPositive)
        {
            result = "-" + result;
        }
        return result;
    }

    /// <summary>
    /// Returns the top value digits as an int, with the top digit at place min(count-1, value-1).
    /// 12345 with 3 gives 123, and 12 with 3 gives 12.
    /// </summary>
    public int GetForwardNum(int value)
    {
        int result = 0;
        if (IsZero())
        {
            return 0;
        }
        for (int i = 0; i < value; i++)
        {
            int index = num.Count - i - 1;
            if (index < 0)
            {
                break;
            }
            int power = Mathf.Min(num.Count - 1, value - 1);
            int toAdd = num[index] * (int)Mathf.Pow(10, power - i);
            result += toAdd;
        }
        return result;
    }

    public bool IsZero()
    {
        // A null or empty list is zero; any other list is judged by whether its printed form
        // equals "0".
        bool isZero = false;
        if (num == null)
        {
            isZero = true;
        }
        else if (num.Count == 0)
        {
            isZero = true;
        }
        else if (GetString() == "0")
        {
            isZero = true;
        }
        return isZero;
    }

    public int GetIntNum()
    {
        if (IsZero())
        {
            return 0;
        }
        // Only the top seven digits are returned, so 123456789 gives 1234567. Each call also logs
        // a warning.
        int result = GetForwardNum(7);
        Debug.LogWarning(GetString() + "int转换 = " + result);
        return result;
    }

    /// <summary>
    /// Built from the digits and the sign, as Equals compares them, so every zero hashes alike.
    /// </summary>
    public override int GetHashCode()
    {
        // Every zero returns the seed unchanged. Any other value mixes in each digit from the
        // lowest up, then the sign.
        var hashCode = -1529242731;
        if (IsZero())
        {
            return hashCode;
        }
        foreach (int digit in num)
        {
            hashCode = hashCode * -1521134295 + digit;
        }
        hashCode = hashCode * -1521134295 + isPositive.GetHashCode();
        return hashCode;
    }

}
#endregion
