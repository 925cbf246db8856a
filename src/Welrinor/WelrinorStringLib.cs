/*
 * Static string helpers for logs and UI: dumps of lists and dictionaries, transform hierarchy
 * paths, price scaling and parsing, a date-based query parameter that changes the URL on a
 * schedule, short forms for durations, days and counts, and cutting or wrapping text. Most methods
 * stand alone. GetDaysString uses getNumberString for very large values, getCurrencyString uses
 * getCurrency, and PrintBigString calls itself to log long text in chunks of MAX_PRINT characters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welrinor;
using UnityEngine.SceneManagement;

namespace Welrinor
{
    public static class WelrinorStringLib
    {
        private const int MAX_PRINT = 400;

        public static bool IsListNullOrEmpty<T>(List<T> objs)
        {
            return objs == null || objs.Count == 0;
        }

        /// <summary>
        /// Walks from the child up to the root and puts each name in front. A "Btn" under "Canvas"
        /// in the active scene "Main" gives "Main.Canvas.Btn.", with a trailing dot. A null child
        /// gives only the scene name followed by a dot.
        /// </summary>
        public static string GetPath(Transform child, bool prependSceneName = true)
        {
            string path = string.Empty;
            while (child != null)
            {
                path = child.name + "." + path;

                child = child.parent;
            }

            if (prependSceneName)
            {
                path = SceneManager.GetActiveScene().name + "." + path;
            }

            return path;
        }

        /// <summary>
        /// Gets the new price, rounded to a whole amount minus one cent.
        /// </summary>
        /// <returns>The new price.</returns>
        /// <param name="price">Price.</param>
        /// <param name="multi">Multi.</param>
        public static string GetNewPrice(string price, float multi)
        {
            // Splits the price into text before the first digit, dot or comma, the numeric run, and
            // everything after it, e.g. "$4.99 USD" gives "$", "4.99" and " USD". The run is read
            // in the current culture, so "1,234.50" or "4,99" parse as the store wrote them.
            StringBuilder preSb = new StringBuilder();
            StringBuilder postSb = new StringBuilder();
            StringBuilder floatSb = new StringBuilder();

            bool startFloat = false;
            foreach (char c in price.ToCharArray())
            {
                // Once the numeric run starts, any later digit, dot or comma is still appended to it, so
                // "1.2x3" parses as "1.23".
                if (IsFloatChar(c))
                {
                    startFloat = true;
                    floatSb.Append(c);
                }
                else if (startFloat)
                {
                    postSb.Append(c);
                }
                else
                {
                    preSb.Append(c);
                }
            }


            float ret;
            string retStr = price;
            // If the numeric run is empty or can't be parsed, such as "1.2.3" in many cultures,
            // the input price is returned as it is.
            if (float.TryParse(floatSb.ToString(), out ret))
            {
                ret *= multi;
                // Math.Round uses banker's rounding, so a scaled value of exactly 2.5 becomes 2
                // and 3.5 becomes 4. For "$4.99" with multi 2: 9.98 rounds to 10, then 9.99, which
                // gives "$9.99".
                int newRet = (int)System.Math.Round(ret, 0);
                ret = newRet - 0.01f;
                // "n2" formats in the current culture, so 1233.99 gets a group separator, such as
                // "1,233.99" in en-US.
                retStr = preSb.ToString() + ret.ToString("n2") + postSb.ToString();
            }

            return retStr;
        }

        private static bool IsFloatChar(char c)
        {
            return (c >= '0' && c <= '9') || c == '.' || c == ',';
        }

        public static string RandomizeDays(string url, int resetDays)
        {
            // Removes trailing '?' and '&' so that the next separator isn't doubled. The length
            // check keeps at least two characters.
            while (url.Length > 2 && (url.EndsWith("?") || url.EndsWith("&")))
            {
                url = url.Substring(0, url.Length - 1);
            }

            string url2 = url;
            if (!url.Contains("?"))
            {
                url2 += "?";
            }
            else
            {
                url2 += "&";
            }
            // Integer division buckets the day of the month. With resetDays 7, days 1–6 give 0,
            // days 7–13 give 1, and so on up to 4 for days 28–31. With resetDays 1, each day gets
            // its own value.
            int day = DateTime.Now.Day / resetDays;
            // The value is the year digits, then a two-digit month, then the two-digit bucket. For
            // example month 3, day 15, weekly adds "03" and "02" after the year, so the URL
            // changes when the bucket, month or year does.
            url2 += "dtDay=" + DateTime.Now.Year + DateTime.Now.Month.ToString("00") + day.ToString("00");
            return url2;
        }

        public static string RandomizeWeekly(string url)
        {
            return RandomizeDays(url, 7);
        }

        public static string RandomizeDaily(string url)
        {
            return RandomizeDays(url, 1);
        }

        public static string ToListString<T>(IEnumerable<T> objs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("List (");
            sb.Append(typeof(T).Name);
            sb.Append(") [");
            if (objs != null)
            {
                foreach (T obj in objs)
                {
                    sb.Append(obj);
                    sb.Append(",");
                }
                // Drops only the comma after the last item. An empty or null list leaves '[' last,
                // which gives "List (Int32) []".
                if (sb[sb.Length - 1] == ',')
                {
                    sb.Length--;
                }
            }
            sb.Append("]");

            return sb.ToString();
        }

        public static string ToDictString<T1, T2>(Dictionary<T1, T2> objs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Dictionary (");
            sb.Append(typeof(T1).Name);
            sb.Append(" , ");
            sb.Append(typeof(T2).Name);
            sb.Append(") [ ");
            if (objs != null)
            {
                // Every pair is written as "(key,value) " with a trailing space, as in "Dictionary
                // (String , Int32) [ (a,1) ]".
                foreach (KeyValuePair<T1, T2> keyValuePair in objs)
                {
                    sb.Append("(");
                    sb.Append(keyValuePair.Key);
                    sb.Append(",");
                    sb.Append(keyValuePair.Value);
                    sb.Append(") ");
                }
            }
            sb.Append("]");

            return sb.ToString();
        }

        public static void PrintBigString(string name, string val)
        {
            PrintBigString(name, val, 1);
        }

        private static void PrintBigString(string name, string val, int part)
        {
            // A 900-character value logs as "[1]" and "[2]" with 400 characters each, then
            // "[3-end]" with 100. A value of exactly 400 characters logs once as "[1-end]".
            if (val.Length > MAX_PRINT)
            {
                WelrinorLog.Info(string.Format("{0}[{1}] {2}", name, part, val.Substring(0, MAX_PRINT)));
                PrintBigString(name, val.Substring(MAX_PRINT), part + 1);
            }
            else
            {
                WelrinorLog.Info(string.Format("{0}[{1}-end] {2}", name, part, val));
            }
        }

        public static string GetTimeString(TimeSpan span)
        {
            // Three days or more shows only whole days, with a word chosen by language. Shorter
            // spans show two units: 1.5 days gives "01:12 d", 2.5 hours gives "02:30 h", 90
            // seconds gives "01:30 m" and 45 seconds gives "45 s".
            if (span.TotalDays >= 3)
            {
                return string.Format("{0} {1}", (int)span.TotalDays, WelrinorSingletonSafe<TextStrings>.Instance.IsEnglish() ? "days" : "d");
            }
            if (span.TotalDays >= 1)
            {
                return string.Format("{0:00}:{1:00} d", (int)span.TotalDays, span.Hours );
            }
            if (span.TotalHours >= 1)
            {
                return string.Format("{0:00}:{1:00} h", (int)span.TotalHours, span.Minutes); 
            }
            if (span.TotalMinutes >= 1)
            {
                return string.Format("{0:00}:{1:00} m", (int)span.TotalMinutes, span.Seconds);
            }
            return string.Format("{0:00} s", (int)span.TotalSeconds);
        }

        public static string GetDaysString(long numDays)
        {
            if (numDays <= 999L)
            {
                return numDays.ToString() + "d";
            }

            // Uses the average year length. 1000 days gives about 2.74, shown as "2.74y". Above
            // 999 years the shorter K/M form of getNumberString is used.
            float totalYears = numDays / 365.242f;

            if (totalYears <= 999)
            {
                return totalYears.ToString("n2") + "y";
            }
            return string.Format("{0}y", getNumberString((long)totalYears, true));
        }

        private static decimal? getCurrency(string price)
        {
            try
            {
                // First tries the whole string as a currency amount in the current culture, such
                // as "$4.99".
                return decimal.Parse(price, System.Globalization.NumberStyles.Currency);
            }
            catch (Exception)
            {
            }

            try
            {
                // Fallback: keeps only the part from the first digit to the last, so "USD 4.99*"
                // becomes "4.99". With no digits at all, Remove(0) empties the string, the parse
                // throws, and null is returned.
                if (price.LastIndexOfAny("0123456789".ToCharArray()) != price.Length - 1)
                {
                    price = price.Remove(price.LastIndexOfAny("0123456789".ToCharArray()) + 1);
                }
                if (price.IndexOfAny("0123456789".ToCharArray()) != -1)
                {
                    price = price.Substring(price.IndexOfAny("0123456789".ToCharArray()));
                }

                return decimal.Parse(price, System.Globalization.NumberStyles.Currency);
            }
            catch (Exception)
            {
            }


            return null;
        }

        public static string getCurrencyString(string price)
        {
            decimal? thePrice = getCurrency(price);
            return (thePrice != null) ? thePrice.Value.ToString() : null;
        }

        public static string getCurrencyString(float price)
        {
            return price.ToString();
        }

        public static string getFloatString(float val)
        {
            return val.ToString("n2");
        }

        public static string getNumberString(long value, bool useK = true)
        {
            if (useK)
            {
                // Cases in order: 10,000,000 and up gives millions with up to two decimals
                // ("12.35M"); 1,000,000 to 9,999,999 gives whole thousands ("2500K"); 10,000 to
                // 999,999 gives thousands with up to two decimals ("12.5K"); anything less, or
                // useK false, is grouped in full ("9,999").
                if (value >= 10000000)
                {
                    float temp = value / 1000000.0f;
                    return string.Format("{0:0.##}", temp) + "M";
                }
                else if (value >= 1000000)
                {
                    float temp = value / 1000.0f;
                    return string.Format("{0:0}", temp) + "K";
                }
                else if (value >= 10000)
                {
                    float temp = value / 1000.0f;
                    return string.Format("{0:0.##}", temp) + "K";
                }
            }
            return value.ToString("n0");
        }

        /// <summary>
        /// Shortens an over-long name to maxLength+1 characters, then cuts back to the last space
        /// so the result ends on a word boundary; a name with no space is cut to maxLength.
        /// </summary>
        public static string Truncate(string name, int maxLength)
        {
            // Keeping maxLength+1 characters lets a space right after the limit count as a word
            // boundary. "hello world" with maxLength 5 keeps "hello " and cuts to "hello". A name
            // that isn't over the limit is returned untrimmed.
            if (name.Trim().Length > maxLength)
            {
                name = name.Trim().Substring(0, maxLength + 1);
                if (name.Contains(" "))
                {
                    name = name.Substring(0, name.LastIndexOf(' '));
                }
                else
                {
                    name = name.Substring(0, maxLength);
                }
            }


            return name;
        }

        /// <summary>
        /// Inserts a new line into the string every max chars.
        /// </summary>
        /// <returns>The broken string.</returns>
        /// <param name="value">Value.</param>
        /// <param name="maxCharPerLine">Max char per line.</param>
        public static string Break(string value, int maxCharPerLine)
        {
            string ret = string.Empty;

            // Splits into fixed chunks and then trims each one, so lines can be shorter than the
            // limit. "abcdefgh" with 3 gives "abc\ndef\ngh".
            for (int i = 0; i < value.Length; i += maxCharPerLine)
            {
                if (i != 0)
                {
                    ret += "\n";
                }

                // The last chunk is shorter than maxCharPerLine, so the rest is taken and the loop
                // ends.
                if ((i + maxCharPerLine) > value.Length)
                {
                    ret += value.Substring(i).Trim();
                    break;
                }
                else
                {
                    ret += value.Substring(i, maxCharPerLine).Trim();
                }
            }

            return ret;
        }
    }
}
