// Stands in for Java.Lang, Java.Lang.Reflect, Java.Util, Java.Util.Regex, Java.IO and Java.Security of Mono.Android.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());
        public virtual void Dispose() { }
        public static implicit operator Object(int v) => new Boxed { V = v };
        public static explicit operator int(Object o) => ((Boxed)o).V;
        class Boxed : Object { public int V; public override string ToString() => V.ToString(); }
    }
    public class Class : Object
    {
        readonly Type t;
        public Class(Type t) { this.t = t; }
        /// <summary>
        /// A missing field throws .NET's MissingFieldException here, where Java's getDeclaredField
        /// throws NoSuchFieldException.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name) =>
            new Reflect.Field(t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly) ?? throw new MissingFieldException(t.Name, name));
    }
    public interface ICharSequence { }
    public class String : Object, ICharSequence
    {
        readonly string s;
        public String(string s) { this.s = s; }
        public override string ToString() => s;
    }
    public interface IRunnable { void Run(); }
    public class Runnable : Object, IRunnable
    {
        readonly Action a;
        public Runnable(Action a) { this.a = a; }
        public void Run() => a();
    }
}

namespace Java.Lang.Reflect
{
    public class Field : Object
    {
        readonly System.Reflection.FieldInfo f;
        internal Field(System.Reflection.FieldInfo f) { this.f = f; }
        public bool Accessible { get; set; }
        /// <summary>
        /// Accessible is ignored, so private fields are set even when it was never turned on; Java
        /// throws IllegalAccessException in that case.
        /// </summary>
        public void SetBoolean(Object o, bool v) => f.SetValue(o, v);
    }
}

namespace Java.Util
{
    public enum CalendarField { Hour = 10, HourOfDay = 11, Minute = 12 }
    public class Calendar : Java.Lang.Object
    {
        readonly DateTime t = DateTime.Now;
        public static Calendar Instance => new Calendar();
        public Date Time => new Date { Time = new DateTimeOffset(t).ToUnixTimeMilliseconds() };
        /// <summary>
        /// Any field other than the two hour fields gives the minute here, while Android's Calendar
        /// returns the value of the field asked for.
        /// </summary>
        public int Get(CalendarField f) => f == CalendarField.Hour ? t.Hour % 12 : f == CalendarField.HourOfDay ? t.Hour : t.Minute;
    }
    public class Date : Java.Lang.Object { public long Time { get; internal set; } }
    public class Timer : Java.Lang.Object { }
}

namespace Java.Util.Regex
{
    public enum RegexOptions { CaseInsensitive = 2 }
    public class Pattern : Java.Lang.Object
    {
        System.Text.RegularExpressions.Regex r;
        public static Pattern Compile(string p, RegexOptions o) => new Pattern { r = new System.Text.RegularExpressions.Regex(@"\A(?:" + p + @")\z", o == RegexOptions.CaseInsensitive ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : 0) };
        /// <summary>
        /// Only the whole-string test of matches() is kept, and the pattern is read with .NET regex
        /// syntax, which differs from Java's in places.
        /// </summary>
        public Matcher Matcher(string s) => new Matcher { ok = r.IsMatch(s) };
    }
    public class Matcher : Java.Lang.Object
    {
        internal bool ok;
        public bool Matches() => ok;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
    public class FileDescriptor : Java.Lang.Object { internal string Path; }
    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(string path) { FD = new FileDescriptor { Path = path }; }
        public FileDescriptor FD { get; }
    }
}

namespace Java.Security { class Placeholder { } }
