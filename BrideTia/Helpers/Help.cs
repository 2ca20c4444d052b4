using System;
using Android.Support.Design.Widget;
using Android.Views;
using Java.Util.Regex;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Java.Security;

namespace BrideTia.Helpers
{
    public class Help
    {
		public static Boolean isEmailValid(String email)
		{
			String expression = "^[\\w\\.-]+@([\\w\\-]+\\.)+[A-Z]{2,4}$";
			Pattern pattern = Pattern.Compile(expression,RegexOptions.CaseInsensitive);
			Matcher matcher = pattern.Matcher(email);
			return matcher.Matches();
		}
	}
}
