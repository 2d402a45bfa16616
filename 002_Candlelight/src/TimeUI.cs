/*
 * Formats elapsed and remaining times as short text with localized unit suffixes. Init fetches the
 * suffixes and the ago pattern from TextManager once, and both formatters call it lazily on first
 * use.
 */
using UnityEngine;
using System;

public class TimeUI {
    public static bool init = false;
    public static string day = "d";
    public static string hour = "h";
    public static string min = "m";
    public static string sec = "s";
    
    public static string format = "{0} ago";

    public static void Init() {
        
        day = TextManager.Tr("_TIME_D", "d");
        hour = TextManager.Tr("_TIME_H", "h");
        min = TextManager.Tr("_TIME_M", "m");
        sec = TextManager.Tr("_TIME_S", "s");
        format = TextManager.Tr("_TIME_FRMT", "{0} ago");
        
        init = true;
    }

    public static string GetTimeAgoText(int _time) {

        if (!init) { Init();  }

        // _time is a timestamp in seconds on the server clock, and the difference from
        // App.GetServerTime becomes ticks. Example: a difference of 90061 s is 1 day 1 h 1 min 1 s
        // and gives 1d 1h, then 1d 1h ago.
        TimeSpan timeLeft = new TimeSpan((App.GetServerTime() - _time) * TimeSpan.TicksPerSecond);
        string time = "";

        //In min  
        if (timeLeft.TotalMinutes >= 1)
        {
            //days
            if (timeLeft.Days > 0)
                time += timeLeft.Days + day + ' ';

            //hours
            if (timeLeft.Hours > 0)
                time += timeLeft.Hours + hour + ' ';

            //minutes
            if (timeLeft.Minutes > 0 && timeLeft.Days == 0)
                time += timeLeft.Minutes + min + ' ';

            // Trim drops the space after the last unit; minutes are left out once the span reaches
            // a day.
            time = time.Trim();
        }
        //In sec
        else
        {
            // Under one minute only seconds show; a timestamp ahead of server time gives a
            // negative span and also lands here.
            time = timeLeft.Seconds + sec + ' ';
        }

        time = string.Format(format, time);

        return time;
    }

    /// <summary>
    /// Seconds show only when the minutes part is zero, unless _alwaysShowSecs is set. Examples:
    /// 3725 s gives 1h 2m, 45 s gives 45s, 86405 s gives 1d 5s, and 0 gives an empty string, or 0s
    /// with _alwaysShowSecs.
    /// </summary>
    public static string GetCountdownText(int _timeLeft, bool _alwaysShowSecs = false) {

        if (!init) { Init(); }

        // if left is <= 0, make sure it doesn't display -1
        TimeSpan timeLeft = (_timeLeft >= 0) ? new TimeSpan(_timeLeft * TimeSpan.TicksPerSecond) : new TimeSpan(0);
        string time = "";

        //days
        if (timeLeft.Days > 0)
            time += timeLeft.Days + day + ' ';

        //hours
        if (timeLeft.Hours > 0)
            time += timeLeft.Hours + hour + ' ';

        //minutes
        if (timeLeft.Minutes > 0)
            time += timeLeft.Minutes + min + ' ';

        //secs
        if (_alwaysShowSecs || (timeLeft.Seconds > 0 && timeLeft.Minutes == 0))
            time += timeLeft.Seconds + sec + ' ';

        time = time.Trim();

        return time;
    }
}
