// Stands in for Android.Util (Log writes to standard error).
namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg) { System.Console.Error.WriteLine("E/" + tag + ": " + msg); return 0; }
    }
}
