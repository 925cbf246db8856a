/*
 * Holds a process-wide static list of sales and answers queries about those running now. Each
 * SaleInfo carries a value, a type and a UTC start and end. IsActive requires a valid type, a
 * positive value and the current time strictly between start and end. Queries skip inactive
 * entries, so the list may hold expired sales until ClearExpired runs.
 */
using System;
using System.Collections.Generic;
using Google2u.Localization;

namespace Welrinor
{
  /// <summary>
  /// A sale that is active on a certain day
  /// </summary>
  public class DailySale
  {
    /// <summary>
    /// specific sale info
    /// </summary>
    [Serializable]
    public class SaleInfo
    {
      public float      sale;
      public Type       saleType;
      public DateTime   start;
      public DateTime   end;

      public enum Type
      {
        NONE,
        BONUS_MULTIPLIER,
        IN_APP_BONUS
      }

      /// <summary>
      /// Defaults to a NONE sale that began two hours ago and ended one hour ago, so it is neither
      /// valid nor active unless its fields are set afterwards.
      /// </summary>
      public SaleInfo() : this(0, Type.NONE, DateTime.UtcNow.AddHours(-2), 1)
      {
      }

      /// <summary>
      /// The end is derived from the start: a start at noon with 12 hours ends at midnight.
      /// </summary>
      public SaleInfo(float sale, Type saleType, DateTime start, int hoursDuration) : this(sale, saleType, start, start.AddHours(hoursDuration))
      {
      }

      public SaleInfo(float sale, Type saleType, DateTime start, DateTime end)
      {
        this.sale     = sale;
        this.saleType = saleType;
        this.start    = start;
        this.end      = end;
      }

      public bool IsActive()
      {
        // Both bounds are exclusive, so a sale is inactive at exactly its start or end instant.
        return IsValid() && DateTime.UtcNow > start && DateTime.UtcNow < end;
      }

      public bool IsValid()
      {
        if (saleType == Type.NONE)
        {
          return false;
        }

        // Typed sales need a positive value; zero or negative values never count as active.
        if (saleType == Type.IN_APP_BONUS && (sale <= 0))
        {
          return false;
        }

        if (saleType == Type.BONUS_MULTIPLIER && (sale <= 0))
        {
          return false;
        }
          
        return true;
      }

      public bool IsExpired()
      {
        return DateTime.UtcNow > end;
      }

      public bool IsWaiting()
      {
        return DateTime.UtcNow < start;
      }

      /// <summary>
      /// Gives zero for waiting, expired or invalid sales rather than a negative span.
      /// </summary>
      public TimeSpan TimeRemaining()
      {
        if (IsActive())
        {
          return end.Subtract(DateTime.UtcNow);
        }

        return TimeSpan.Zero;
      }

      public string NotificationLargeIcon()
      {
        return string.Empty;
      }

      public string NotificationTitle()
      {
        if (saleType == Type.BONUS_MULTIPLIER)
        {
          return string.Format("{0}x Bonus Now", sale.ToString());
        }
        else if (saleType == Type.IN_APP_BONUS)
        {
          return string.Format("{0}% " + TextStrings.Get(rowIds.ID_SALE_NOTIF_TITLE), sale.ToString ());
        }
        else
        {
          WelrinorLog.Error("NotificationTitle: Invalid saletype: " + ToString());
          return "Baby Bubble Bird";
        }
      }

      public string NotificationMessage()
      {
        // Uses the total length, not the time left. Durations of 48 hours or more switch to whole
        // days, so 120 hours reads "5 days" and 24 reads "24 hours". The IN_APP_BONUS branch does
        // not use this text; it formats the value as an integer followed by X.
        int hrs = (int) end.Subtract(start).TotalHours;

        var  str = hrs.ToString() + (hrs == 1 ? " hour" : " hours");

        if (hrs >= 48)
        {
          var days = hrs/24;
          str = days.ToString() + (days == 1 ? " day" : " days");
        }

        if (saleType == Type.BONUS_MULTIPLIER)
        {
          return string.Format("{0}x Bonus coins. {1} remaining.", sale.ToString(), str);
        }
        else if (saleType == Type.IN_APP_BONUS)
        {
          return TextStrings.GetFmt(rowIds.ID_SALE_NOTIF_DESC, ((int) sale).ToString() + "X");
        }
        else
        {
          WelrinorLog.Error("NotificationMessage: Invalid saletype: " + saleType);
          return TextStrings.Get(rowIds.ID_LOVE);
        }
      }

      public override string ToString()
      {
        return string.Format("[SaleInfo] sale:{0}, saleType:{1}, start:{2}, end:{3}", sale, saleType, start, end);
      }
    }

    /// <summary>
    /// Shared by every caller through the static methods; entries are not deduplicated.
    /// </summary>
    static  List<SaleInfo> sales = new List<SaleInfo>();

    /// <summary>
    /// Rejects null and any sale outside its window; the result tells callers whether the sale was
    /// stored.
    /// </summary>
    public static bool AddActive(SaleInfo sale)
    {
      if (sale != null && sale.IsActive())
      {
        Add(sale);
        return true;
      }

      return false;
    }

    public static void Add(SaleInfo sale)
    {
      WelrinorLog.Info("Added sale: " + sale);
      sales.Add(sale);
    }

    /// <summary>
    /// Removes by reference, since SaleInfo does not override Equals.
    /// </summary>
    public static void Remove(SaleInfo sale)
    {
      sales.Remove(sale);
    }

    public static void ClearExpired()
    {
      // Walking backwards keeps RemoveAt from shifting unvisited entries. A sale whose end equals
      // now stays until that time is strictly past.
      for (var i = sales.Count - 1; i >= 0; i--)
      {
        if (sales[i].end < DateTime.UtcNow)
        {
          sales.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// prints out the activesales
    /// </summary>
    /// <returns>The active sales.</returns>
    public static string PrintActiveSales()
    {
      var str = string.Empty;
      foreach (var sale in sales)
      {
        if (sale.IsActive())
        {
          str += sale.ToString() + " , ";
        }
      }

      return str;
    }

    /// <summary>
    /// Returns 0 when no active sale of the type exists, which callers read as no sale.
    /// </summary>
    public static float GetMaxSaleValue(SaleInfo.Type saleType)
    {
      var val = 0f;
      foreach (var sale in sales)
      {
        if (sale.IsActive())
        {
          if (sale.saleType == saleType && (sale.sale > val))
          {
            val = sale.sale;
          }
        }
      }

      return val;
    }

    public static SaleInfo GetLargestSale(SaleInfo.Type saleType)
    {
      if (sales == null || sales.Count == 0)
      {
        return null;
      }

      // Keeps the first of equally large sales, since only a strictly larger value replaces it;
      // the result is null when none is active.
      SaleInfo largestSale = null;
      foreach (var sale in sales)
      {
        if (sale.IsActive() && sale.saleType == saleType)
        {
          if (largestSale == null)
          {
            largestSale = sale;
          }
          else  if (sale.sale > largestSale.sale)
          {
            largestSale = sale;
          }
        }
      }

      return largestSale;
    }
  }
}
