/*
 * Converts media positions between milliseconds, display text and a percentage scale, working in
 * whole seconds throughout.
 */
using System;
using Android.Support.Design.Widget;
using Android.Views;
using Java.Util.Regex;
using eRecordBusiness;
using eRecordBusiness.Model;
using Android.Content;
using Android.Net;
using Android.App;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Android.Support.V7.App;
using Android.Util;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Plugin.Connectivity;


namespace BrideTia
{
    public class Utilities
    {
		public string milliSecondsToTimer(long milliseconds)
		{
			string finalTimerString = "";
			string secondsString = "";

			// Convert total duration into time
			int hours = (int)(milliseconds / (1000 * 60 * 60));
			// For 3,725,000 ms this gives 1 hour, 2 minutes and 5 seconds, returned as 1:2:05. The
			// hour part is left out under an hour, so 65,000 ms gives 1:05, and minutes are never
			// zero-padded.
			int minutes = (int)(milliseconds % (1000 * 60 * 60)) / (1000 * 60);
			int seconds = (int)((milliseconds % (1000 * 60 * 60)) % (1000 * 60) / 1000);
			// Add hours if there
			if (hours > 0)
			{
				finalTimerString = hours + ":";
			}



			if (seconds < 10)
			{
				secondsString = "0" + seconds;
			}
			else
			{
				secondsString = "" + seconds;
			}

			finalTimerString = finalTimerString + minutes + ":" + secondsString;

			// return timer string
			return finalTimerString;
		}

		public int getProgressPercentage(long currentDuration, long totalDuration)
		{
			double percentage = 0;

			// Both durations are cut to whole seconds first, so 30,500 of 120,000 ms gives 30/120,
			// or 25. A total under one second yields 0 instead of dividing by zero, and
			// Convert.ToInt32 rounds halves to even.
			long currentSeconds = (int)(currentDuration / 1000);
			long totalSeconds = (int)(totalDuration / 1000);

			// calculating percentage
			percentage = totalSeconds > 0 ? (((double)currentSeconds) / totalSeconds) * 100 : 0;

			// return percentage
			return Convert.ToInt32(percentage);
		}

		public int progressToTimer(int progress, int totalDuration)
		{
			int currentDuration = 0;
			// This is the inverse of getProgressPercentage: progress 25 with 120,000 ms gives 120
			// s, then 30 s, returned as 30,000 ms, always a whole number of seconds.
			totalDuration = totalDuration / 1000;
			currentDuration = (int)((((double)progress) / 100) * totalDuration);

			// return current duration in milliseconds
			return currentDuration * 1000;
		}
	}


}
