// The phone's own machinery behind the stand-in (not an Android API): the UI thread's queue and
// SynchronizationContext, the virtual clock, what the screen shows, and the app's resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Views;

namespace StandIn
{
    public sealed class Looper : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(long due, long seq, Action run, object token)> timers = new List<(long, long, Action, object)>();
        long seq;
        int running, asyncOps;
        public Thread Thread;
        public long Now;
        public readonly List<string> Errors = new List<string>();
        public static Looper Main;

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) { d(state); return; }
            using (var done = new ManualResetEventSlim()) { Enqueue(() => { try { d(state); } finally { done.Set(); } }); done.Wait(); }
        }
        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref asyncOps);
        public override void OperationCompleted() => Interlocked.Decrement(ref asyncOps);
        public void Enqueue(Action a) { lock (queue) { queue.Enqueue(a); Monitor.PulseAll(queue); } }

        public void Loop()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            while (true)
            {
                Action a;
                lock (queue)
                {
                    while (queue.Count == 0) Monitor.Wait(queue);
                    a = queue.Dequeue();
                    running++;
                }
                if (a == null) return;
                Run(a);
                lock (queue) running--;
            }
        }
        public void Run(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                lock (Errors) Errors.Add("! " + e.GetType().FullName + ": " + e.Message.Replace("\n", " "));
                Console.Error.WriteLine(e);
            }
        }
        public void Quit() => Enqueue(null);
        public bool Idle(int http)
        {
            lock (queue) return queue.Count == 0 && running == 0 && Volatile.Read(ref asyncOps) == 0 && http == 0;
        }
        // Runs queued work inline (called on the UI thread between clock callbacks).
        void Drain() { while (true) { Action a; lock (queue) { if (queue.Count == 0 || queue.Peek() == null) return; a = queue.Dequeue(); } Run(a); } }

        public void At(long due, Action run, object token) { lock (timers) timers.Add((due, seq++, run, token)); }
        public void Cancel(object token) { lock (timers) timers.RemoveAll(t => Equals(t.token, token)); }
        // Lets ms of virtual time pass, running due callbacks in order (called on the UI thread).
        public void Advance(long ms)
        {
            long end = Now + ms;
            while (true)
            {
                (long due, long seq, Action run, object token) next;
                lock (timers)
                {
                    var due = timers.Where(t => t.due <= end).OrderBy(t => t.due).ThenBy(t => t.seq).ToList();
                    if (due.Count == 0) break;
                    next = due[0]; timers.Remove(next);
                }
                Now = Math.Max(Now, next.due);
                Run(next.run);
                Drain();
            }
            Now = end;
        }
    }

    public static class Device
    {
        public static Assembly App;
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Toasts = new List<string>();
        public static SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView Guide;
        public static Editor Editor;
        public static bool Online = true;
        public static string DataDir => Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "android-data")).FullName;
        public static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;

        public static void Reset(Assembly app)
        {
            App = app;
            Stack.Clear(); Dialogs.Clear(); Toasts.Clear(); Guide = null; Editor = null; Online = true;
            Plugin.Settings.CrossSettings.Load();
            Res.Load(app);
        }
        public static void Post(Action a) => Looper.Main.Enqueue(a);

        /// <summary>
        /// Each start makes a new instance on top of the stack, with no launch modes or intent
        /// flags. On Android those can reuse an existing activity.
        /// </summary>
        public static void Start(Type t, Android.Content.Intent intent) => Post(() =>
        {
            var a = (Activity)Activator.CreateInstance(t);
            a.Intent = intent ?? new Android.Content.Intent(null, t);
            Stack.Add(a);
            a.Create();
        });
        /// <summary>
        /// The activity beneath gets no resume callback here. Android resumes it when the top one
        /// finishes.
        /// </summary>
        public static void Finish(Activity a) => Post(() => { if (Stack.Remove(a)) a.Destroy(); });
    }

    // The app's resources: the Resource class named by its ResourceDesigner attribute, and the XML files beside the app.
    public static class Res
    {
        static readonly Dictionary<string, Dictionary<string, int>> byName = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<string, Dictionary<int, string>> byId = new Dictionary<string, Dictionary<int, string>>();
        static Dictionary<string, string> strings;
        public static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static readonly XNamespace A = "http://schemas.android.com/apk/res/android", App = "http://schemas.android.com/apk/res-auto";

        public static void Load(Assembly app)
        {
            if (byName.Count > 0) return;
            var attr = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            foreach (var nt in app.GetType(attr.FullName).GetNestedTypes())
            {
                var fs = nt.GetFields().Where(f => f.FieldType == typeof(int) && f.IsLiteral).ToList();
                byName[nt.Name] = fs.ToDictionary(f => f.Name, f => (int)f.GetRawConstantValue());
                byId[nt.Name] = new Dictionary<int, string>();
                foreach (var f in fs) byId[nt.Name][(int)f.GetRawConstantValue()] = f.Name;
            }
            var sf = Path.Combine(Dir, "values", "strings.xml");
            strings = File.Exists(sf) ? XDocument.Load(sf).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value) : new Dictionary<string, string>();
        }
        public static string Name(string kind, int id) => byId.TryGetValue(kind, out var m) && m.TryGetValue(id, out var n) ? n : null;
        public static int Id(string kind, string name) => byName.TryGetValue(kind, out var m) && m.TryGetValue(name, out var v) ? v : 0;
        public static XElement Xml(string kind, int id)
        {
            var n = Name(kind == "layout" ? "Layout" : "Menu", id) ?? throw new InvalidOperationException("Resource not found: 0x" + id.ToString("x"));
            return XDocument.Load(Path.Combine(Dir, kind, n + ".xml")).Root;
        }
        // android:id="@+id/x" -> Resource.Id.x; "@string/x" -> values/strings.xml; "@drawable/x" -> Resource.Drawable.x
        public static string Attr(XElement e, string name, XNamespace ns = null) => (string)e.Attribute((ns ?? A) + name);
        public static int Ref(string v, string kind) => v == null ? 0 : Id(kind, v.Substring(v.IndexOf('/') + 1));
        public static string Text(string v) => v != null && v.StartsWith("@string/") ? strings.TryGetValue(v.Substring(8), out var s) ? s : v : v;

        public static View Inflate(XElement e)
        {
            if (e.Name.LocalName == "include")
                return Inflate(Xml("layout", Id("Layout", ((string)e.Attribute("layout")).Substring(8))));
            var tn = e.Name.LocalName;
            var asm = typeof(View).Assembly;
            var t = tn.Contains('.') ? asm.GetType(string.Join(".", tn.Split('.').Select(s => char.ToUpper(s[0]) + s.Substring(1))))
                : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(p => asm.GetType(p + tn)).FirstOrDefault(x => x != null);
            // Android throws an InflateException here. This stub throws InvalidOperationException
            // with a similar message.
            if (t == null) throw new InvalidOperationException("Binary XML: Error inflating class " + tn);
            var v = (View)Activator.CreateInstance(t);
            v.Id = Ref(Attr(e, "id"), "Id");
            v.Inflated(e);
            if (v is ViewGroup g) foreach (var c in e.Elements()) g.AddView(Inflate(c));
            return v;
        }
    }
}
