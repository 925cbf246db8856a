/*
 * Reads game time, with or without timeScale, and converts between DateTime and Unix milliseconds
 * counted from the UTC epoch.
 */
using System;
using UnityEngine;

namespace Welrinor
{
    public class WelrinorTime
    {
        public WelrinorTime()
        {
        }

        public static float getTime(bool timeScaleIndependent = false)
        {
            if (timeScaleIndependent)
            {
                // Real time since startup ignores timeScale and keeps counting while the game is
                // paused.
                return Time.realtimeSinceStartup;
            }
            else
            {
                return Time.time;
            }
        }

        public static DateTime FromUnixTime(double unixMs)
        {
            var epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return epoch.AddMilliseconds(unixMs);
        }

        public static double ToUnixTime(DateTime date)
        {
            var epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            // ToUniversalTime treats an Unspecified date as local time. Convert.ToInt64 rounds to
            // the nearest whole millisecond.
            return System.Convert.ToInt64((date.ToUniversalTime() - epoch).TotalMilliseconds);
        }
    }
}
