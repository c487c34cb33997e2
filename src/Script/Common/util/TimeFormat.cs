/*
 * Turns a count of seconds into zero-padded clock strings or a list of fields. Zero or negative
 * input returns a fixed all-zero form. Each method splits the value with integer division and
 * remainder and pads single-digit fields with a leading zero. Some drop the leading field when it
 * is zero.
 */
using System;
using System.Collections.Generic;

public class TimeFormat
{
    public TimeFormat()
    {
    }

    public static string toMS(int value)
    {
        if (value <= 0) return "00:00";
        // Minutes are not capped at 59: 3725 gives m 62 and s 5, so "62:05".
        int m = (int)Math.Floor((double)(value / 60));
        int s = value % 60;
        string tm = m < 10 ? "0" + m : m.ToString();
        string ts = s < 10 ? "0" + s : s.ToString();
        return tm + ":" + ts;
    }



    public static string toHMS(int value)
    {
        if (value <= 0) return "00:00:00";
        // 3725 gives h 1, m 2, s 5, so "01:02:05"; below an hour the hour field is left out, e.g.
        // 125 gives "02:05".
        int h = (int)Math.Floor((double)(value / 3600));
        int m = (int)Math.Floor((double)((value % 3600) / 60));
        int s = value % 60;
        string th = h < 10 ? "0" + h : h.ToString();
        string tm = m < 10 ? "0" + m : m.ToString();
        string ts = s < 10 ? "0" + s : s.ToString();
        if (h > 0)
        {
            return th + ":" + tm + ":" + ts;
        }
        else
        {
            return tm + ":" + ts;
        }
    }

    public static string toHM(int value)
    {
        if (value <= 0) return "00:00";
        int h = (int)Math.Floor((double)(value / 3600));
        int m = (int)Math.Floor((double)((value % 3600) / 60));
        int s = value % 60;
        string th = h < 10 ? "0" + h : h.ToString();
        string tm = m < 10 ? "0" + m : m.ToString();
        // Seconds are dropped, and under an hour the hour field stays as "00", e.g. 125 gives
        // "00:02".
        if (h > 0)
        {
            return th + ":" + tm;
        }
        else
        {
            return "00:" + tm;
        }
    }
    public static string toDHMS(int value)
    {
        if (value <= 0) return "00:00:00:00";
        // Days are not padded: 90061 gives d 1, h 1, m 1, s 1, so "1:01:01:01".
        int d = (int)Math.Floor((double)(value / 3600 / 24));
        int h = (int)Math.Floor((double)((value / 3600) % 24));
        int m = (int)Math.Floor((double)((value % 3600) / 60));
        int s = value % 60;
        string td = d.ToString();
        string th = h < 10 ? "0" + h : h.ToString();
        string tm = m < 10 ? "0" + m : m.ToString();
        string ts = s < 10 ? "0" + s : s.ToString();
        if (d > 0)
        {
            return td + ":" + th + ":" + tm + ":" + ts;
        }
        if (h > 0)
        {
            return th + ":" + tm + ":" + ts;
        }
        else
        {
            return tm + ":" + ts;
        }
    }

    public static List<string> toTimeList(int value)
    {
        if (value <= 0) return new List<string>() { "00", "00", "00", "00" };

        // Always four entries in day, hour, minute, second order, none dropped; 90061 gives "1",
        // "01", "01", "01".
        int d = (int)Math.Floor((double)(value / 3600 / 24));
        int h = (int)Math.Floor((double)((value / 3600) % 24));
        int m = (int)Math.Floor((double)((value % 3600) / 60));
        int s = value % 60;
        string td = d.ToString();
        string th = h < 10 ? "0" + h : h.ToString();
        string tm = m < 10 ? "0" + m : m.ToString();
        string ts = s < 10 ? "0" + s : s.ToString();
        return new List<string>() { td,th,tm,ts };
    }

    public static string toDHM(int value)
    {
        if (value <= 0) return "00:00:00";
        int d = (int)Math.Floor((double)(value / 3600 / 24));
        int h = (int)Math.Floor((double)((value / 3600) % 24));
        int m = (int)Math.Floor((double)((value % 3600) / 60));
        int s = value % 60;
        string td = d.ToString();
        string th = h < 10 ? "0" + h : h.ToString();
        string tm = m < 10 ? "0" + m : m.ToString();
        string ts = s < 10 ? "0" + s : s.ToString();
        // With at least one day the seconds are dropped, e.g. 90061 gives "1:01:01"; below a day
        // the output matches toDHMS.
        if (d > 0)
        {
            return td + ":" + th + ":" + tm;
        }
        if (h > 0)
        {
            return th + ":" + tm + ":" + ts;
        }
        else
        {
            return tm + ":" + ts;
        }
    }
}
