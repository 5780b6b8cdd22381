using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Reads server time from the HTTP Date header of the response.
/// </summary>
public class RealTimeHttpHeadParser : RealTimeParseBase
{
    public RealTimeHttpHeadParser(string url) : base(url)
    {
    }
    public override HttpRequestMethod RequestMethod
    {
        get
        {
            return HttpRequestMethod.Head;
        }
    }

    public override bool Pase2UTCTime(UnityEngine.Networking.UnityWebRequest request, out DateTime realTime)
    {
        // Set first so the out value is defined on every failure path.
        realTime = DateTime.UtcNow;

        // Try to get 'Date' header
        string header = request.GetResponseHeader("Date");

        if (!string.IsNullOrEmpty(header))
        {
            // If valid, try parsing it to a date
            DateTime parsedDate;

            if (TryGetDate(header, out parsedDate))
            {
                // TryGetDate already returns a Utc-kind value, so this conversion leaves it
                // unchanged.
                realTime = parsedDate.ToUniversalTime();
            }
            else
            {
                Debug.LogError("Couldn't parse 'Date' response header value\n " + header + " \nresponseCode:" + request.responseCode);
                return false;
            }
        }
        else
        {
            Debug.LogError("Couldn't find 'Date' response header value! " + "\nresponseCode:" + request.responseCode);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 获取时间
    /// </summary>
    /// <param name="source"></param>
    /// <param name="date"></param>
    /// <returns></returns>
    private static bool TryGetDate(string source, out DateTime date)
    {
        // Expects the fixed HTTP Date layout, e.g. "Sun, 06 Nov 1994 08:49:37 GMT"; characters 5
        // to 24 hold "06 Nov 1994 08:49:37", so scratch[0] is the first day digit.
        try
        {
            // Fetch the characters containing the date and time from the response date
            char[] scratch = source.ToCharArray(5, 20);

            // Convert the characters containing the day number into the decimal interpretation of those 2 numbers (Converts two ASCII characters into the decimal number that they represent)
            int day = (scratch[0] & 0x0F) * 10 + (scratch[1] & 0x0F);

            // Fetch the characters containing the month
            int monthAdder = scratch[4] + scratch[5];
            int month = 0;

            // Only the second and third letters of the month name are summed, so the switch
            // depends on the exact English abbreviations.
            switch (monthAdder)
            {
                case 207: // Jan
                    month = 1;
                    break;

                case 199: // Feb
                    month = 2;
                    break;

                case 211: // Mar
                    month = 3;
                    break;

                case 226: // Apr
                    month = 4;
                    break;

                case 218: // May
                    month = 5;
                    break;

                case 227: // Jun
                    month = 6;
                    break;

                case 225: // Jul
                    month = 7;
                    break;

                case 220: // Aug
                    month = 8;
                    break;

                case 213: // Sep
                    month = 9;
                    break;

                case 215: // Oct
                    month = 10;
                    break;

                case 229: // Nov
                    month = 11;
                    break;

                case 200: // Dec
                    month = 12;
                    break;

                // Any other letter pair maps to month 1 instead of failing.
                default:
                    month = 1;
                    break;
            }

            // Convert the characters containing the year into the decimal interpretation of those 4 numbers (Converts four UTF8-Encoded numbers into the decimal number that they represent)
            int year = ((scratch[7] & 0x0F) * 1000 + (scratch[8] & 0x0F) * 100 + (scratch[9] & 0x0F) * 10 + (scratch[10] & 0x0F));

            // Same digit masking for the hour, e.g. "08" gives 0 * 10 + 8 = 8.
            int hour = (scratch[12] & 0x0F) * 10 + (scratch[13] & 0x0F);

            // Convert the characters containing the minute into the decimal interpretation of those 2 numbers (Converts two UTF8-Encoded numbers into the decimal number that they represent)
            int minute = (scratch[15] & 0x0F) * 10 + (scratch[16] & 0x0F);

            // Convert the characters containing the second into the decimal interpretation of those 2 numbers (Converts two UTF8-Encoded numbers into the decimal number that they represent)
            int second = (scratch[18] & 0x0F) * 10 + (scratch[19] & 0x0F);

            // Out-of-range fields throw here and are turned into false by the catch.
            date = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
            return true;
        }
        catch (Exception getDateError)
        {
            // Also reached when the header is shorter than 25 characters, since ToCharArray then
            // throws.
            Debug.LogError("Error while parsing date: " + getDateError);
            date = default(DateTime);
            return false;
        }
    }
}
