/*
 * Gives the current UTC time as fractional seconds since the Unix epoch.
 */
using System;
public static class TimeUtils{

	public static double GetTimeStamp () {
		return DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalMilliseconds/1000;
	}
}
