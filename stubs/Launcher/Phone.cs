// The launcher: plays the phone for the app. It runs the app on one UI thread, hands it the user's commands,
// waits until the app is idle and prints what the screen shows (see README's command list).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Com.Github.Aakira.Expandablelayout;
using StandIn;

namespace Launcher
{
    public sealed class Phone : IDisposable
    {
        static int http;
        static ActivityListener httpListener;
        readonly Looper looper = new Looper();
        public TimeSpan Timeout = TimeSpan.FromSeconds(30);

        // Starts the app's MainLauncher activity on a fresh phone (activity stack, dialogs, toasts, clock).
        public static Phone Start()
        {
            if (httpListener == null)
            {
                httpListener = new ActivityListener
                {
                    ShouldListenTo = s => s.Name == "System.Net.Http",
                    Sample = (ref ActivityCreationOptions<ActivityContext> o) => ActivitySamplingResult.PropagationData,
                    ActivityStarted = a => Interlocked.Increment(ref http),
                    ActivityStopped = a => Interlocked.Decrement(ref http),
                };
                ActivitySource.AddActivityListener(httpListener);
            }
            var app = Assembly.Load("BrideTia");
            var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var p = new Phone();
            Device.Reset(app);
            Looper.Main = p.looper;
            new Thread(p.looper.Loop) { IsBackground = true, Name = "UI" }.Start();
            Device.Start(main, null);
            return p;
        }

        // Prints the screen as it is now.
        public string Screen() => Run("screen");

        // Runs one command line (README's command list), waits until the app is idle, and returns the printed screen.
        public string Run(string line)
        {
            string said = null;
            looper.Enqueue(() => said = Do(line.Trim()));
            var sb = new StringBuilder();
            if (!WaitIdle()) sb.AppendLine("busy");
            looper.Send(_ =>
            {
                lock (looper.Errors) { foreach (var e in looper.Errors) sb.AppendLine(e); looper.Errors.Clear(); }
                if (said != null) sb.AppendLine(said);
                try { Print(sb); } catch (Exception e) { sb.AppendLine("! " + e.GetType().FullName + ": " + e.Message); }
            }, null);
            return sb.ToString();
        }

        public void Stop() => looper.Quit();
        public void Dispose() => Stop();

        bool WaitIdle()
        {
            var sw = Stopwatch.StartNew();
            int calm = 0;
            while (sw.Elapsed < Timeout)
            {
                calm = looper.Idle(Volatile.Read(ref http)) ? calm + 1 : 0;
                if (calm >= 4) return true;
                Thread.Sleep(5);
            }
            return false;
        }

        static string Do(string line)
        {
            var m = Regex.Match(line, @"^(\S+)\s*(\S*)\s?(.*)$");
            string cmd = m.Groups[1].Value, arg = m.Groups[2].Value, rest = m.Groups[3].Value;
            var top = Device.Top;
            var dlg = TopDialog();
            var ed = Device.Editor;
            switch (cmd)
            {
                case "screen": return null;
                case "wait": Looper.Main.Advance(long.Parse(arg)); return null;
                case "offline": Device.Online = false; return null;
                case "online": Device.Online = true; return null;
            }
            if (ed != null)
            {
                if (cmd == "type") { ed.Html = line.Substring(cmd.Length).TrimStart(); return null; }
                if (cmd == "button" && (arg == "Save" || arg == "Cancel")) { ed.Close(arg == "Save"); return null; }
                if (cmd == "back") { ed.Close(false); return null; }
                return "! the editor is open (type, button Save, button Cancel)";
            }
            if (Device.Guide != null)
            {
                if (cmd == "dismiss") { Device.Guide.Dismiss(); return null; }
                return "! the guide is open (dismiss)";
            }
            if (cmd == "dismiss") return "! no guide open";
            if (top == null) return "! the app is closed";
            switch (cmd)
            {
                case "back":
                    if (dlg != null) { if (dlg.Cancelable) dlg.Dismiss(); return null; }
                    top.OnBackPressed(); return null;
                case "button":
                case "choose":
                case "date":
                case "time":
                    if (!(dlg is AlertDialog d)) return "! no dialog open";
                    var arg2 = (arg + " " + rest).Trim();
                    if (cmd == "button")
                    {
                        var b = d.Buttons.Where(x => x.Value.Text == arg2).Select(x => (int?)x.Key).FirstOrDefault();
                        if (b == null) return "! no button " + arg2;
                        d.Press(b.Value); return null;
                    }
                    if (cmd == "choose")
                    {
                        var dl = Walk(d.Custom).Select(x => x.v).OfType<ListView>().FirstOrDefault();
                        if (!int.TryParse(arg, out var n) || n < 0 || n >= (d.Items?.Length ?? dl?.Source?.Count ?? 0)) return "! no item " + arg;
                        if (d.Items != null) d.Choose(n); else dl.Pick(n);
                        return null;
                    }
                    if (cmd == "date" && d is DatePickerDialog dp && DateTime.TryParseExact(arg, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                    {
                        var max = dp.DatePicker.MaxDate == long.MaxValue ? DateTime.MaxValue : DateTimeOffset.FromUnixTimeMilliseconds(dp.DatePicker.MaxDate).LocalDateTime.Date;
                        dp.DatePicker.Date = day > max ? max : day; return null;
                    }
                    if (cmd == "time" && d is TimePickerDialog tp && TimeSpan.TryParseExact(arg, @"hh\:mm", CultureInfo.InvariantCulture, out var at))
                    {
                        tp.Hour = at.Hours; tp.Minute = at.Minutes; return null;
                    }
                    return "! the dialog takes no " + cmd + " " + arg;
                case "menu":
                    {
                        if (dlg != null) return "! a dialog is open";
                        var item = top.Menu.Items.FirstOrDefault(i => i.ItemId == Res.Id("Id", arg) && i.Visible);
                        if (item == null) return "! no menu item " + arg;
                        if (!item.Enabled) return "! menu item " + arg + " is disabled";
                        top.Select(item); return null;
                    }
                case "up":
                    if (dlg != null) return "! a dialog is open";
                    if (!(top is AppCompatActivity ac) || ac.SupportActionBar == null || !ac.SupportActionBar.Up) return "! no up arrow";
                    ac.OnSupportNavigateUp(); return null;
            }
            var views = Walk(dlg != null ? (View)(dlg as AlertDialog)?.Custom : top.Content).ToList();
            if (cmd == "tab")
            {
                var tl = views.Select(x => x.v).OfType<TabLayout>().FirstOrDefault();
                if (tl == null || !int.TryParse(arg, out var n) || tl.GetTabAt(n) == null) return "! no tab " + arg;
                tl.GetTabAt(n).Select(); return null;
            }
            if (cmd == "nav")
            {
                var bn = views.Select(x => x.v).OfType<BottomNavigationView>().FirstOrDefault(b => b.Menu.Items.Any(i => i.ItemId == Res.Id("Id", arg) && i.Visible));
                if (bn == null) return "! no nav item " + arg;
                bn.Choose(bn.Menu.FindItem(Res.Id("Id", arg))); return null;
            }
            var nm = Regex.Match(arg, @"^(.*?)(?:#(\d+))?$");
            int id = Res.Id("Id", nm.Groups[1].Value), row = nm.Groups[2].Success ? int.Parse(nm.Groups[2].Value) : -1;
            var hit = views.FirstOrDefault(x => id != 0 && x.v.Id == id && (row < 0 || x.row == row));
            var v = hit.v;
            if (v == null) return "! no view " + arg + " on the screen";
            if (!v.Enabled) return "! " + arg + " is disabled";
            switch (cmd)
            {
                case "type":
                    if (!(v is TextView t)) return "! " + arg + " takes no text";
                    t.Text = rest; return null;
                case "tap":
                    if (!v.HasClick && hit.list is ListView lv && !(v is CompoundButton)) { if (!lv.Enabled) return "! the list is disabled"; lv.Pick(hit.row); }
                    else v.PerformClick();
                    return null;
                case "check":
                    if (!(v is CompoundButton)) return "! " + arg + " is no check box or switch";
                    v.PerformClick(); return null;
                case "item":
                    if (!(v is AdapterView a) || !int.TryParse(rest, out var n) || n < 0 || n >= (a.Source?.Count ?? 0)) return "! no item " + rest + " in " + arg;
                    a.Pick(n); return null;
                case "swipe":
                    if (!(v is Android.Support.V4.Widget.SwipeRefreshLayout s)) return "! " + arg + " can't be swiped";
                    s.Swipe(); return null;
            }
            return "! unknown command " + cmd;
        }

        static Dialog TopDialog() { lock (Device.Dialogs) return Device.Dialogs.LastOrDefault(); }

        // The views a user can see and touch, in screen order, with the list row each stands in.
        static IEnumerable<(View v, AdapterView list, int row)> Walk(View v, AdapterView list = null, int row = -1)
        {
            if (v == null || v.Visibility != ViewStates.Visible) yield break;
            yield return (v, list, row);
            if (v is ExpandableRelativeLayout e && !e.Expanded || v is BottomNavigationView || v is Android.Support.V7.Widget.Toolbar) yield break;
            if (v is ViewGroup g) foreach (var c in g.Children.ToList()) foreach (var x in Walk(c, list, row)) yield return x;
            if (v is AdapterView a)
            {
                var rows = a.Rows();
                for (int i = 0; i < rows.Count; i++) foreach (var x in Walk(rows[i], a, i)) yield return x;
            }
        }

        static string Q(string s) => "\"" + Regex.Replace(s ?? "", @"\s*\r?\n\s*", " ").Replace("\"", "\\\"") + "\"";
        static string Name(int id) => Res.Name("Id", id);

        // One line for a view: widget type, id name, value (null for views with neither id nor text).
        static string Describe(View v)
        {
            var id = Name(v.Id);
            var head = v.GetType().Name + (id != null ? " " + id : "");
            string val;
            switch (v)
            {
                case Android.Webkit.WebView w: return "web: " + Regex.Replace(w.Html ?? "", @"\s+", " ").PadRight(200).Substring(0, 200).TrimEnd();
                case TabLayout tl: return "tabs: " + string.Join(" | ", tl.Tabs.Select(t => t.Text + (t == tl.Current ? "*" : "")));
                case BottomNavigationView bn: return "nav: " + string.Join(", ", bn.Menu.Items.Where(i => i.Visible).Select(i => Name(i.ItemId) + " " + Q(i.Title) + (i.IsChecked ? "*" : "")));
                case Android.Support.V7.Widget.Toolbar _: return null;
                case CompoundButton c: val = Q(c.Text) + (c.Checked ? " [on]" : " [off]"); break;
                case TextView t: val = Q(t.Text) + (t.Text == "" && t.Hint != null ? " hint " + Q(t.Hint) : ""); if (id == null && t.Text == "") return null; break;
                case ImageView i: int img = i.Image != 0 ? i.Image : i.Background; val = img != 0 ? "@drawable/" + Res.Name("Drawable", img) : ""; break;
                case ProgressBar p: val = p.Progress + "/" + p.Max; break;
                case Spinner sp: val = sp.Rows().Count + " rows, selected " + sp.Selection; break;
                case AdapterView a: val = a.Rows().Count + " rows"; break;
                case ExpandableRelativeLayout e: val = e.Expanded ? "" : "(collapsed)"; break;
                default: if (id == null) return null; val = ""; break;
            }
            if (id == null && v is ImageView) return null;
            return (head + " " + val).TrimEnd() + (v.Enabled ? "" : " (disabled)");
        }

        static void Print(View v, StringBuilder sb, string indent)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            var d = Describe(v);
            if (d != null) sb.Append(indent).AppendLine(d);
            if (v is ExpandableRelativeLayout e && !e.Expanded || v is BottomNavigationView || v is Android.Support.V7.Widget.Toolbar) return;
            if (v is ViewGroup g) foreach (var c in g.Children.ToList()) Print(c, sb, indent);
            if (v is AdapterView a)
            {
                var rows = a.Rows();
                for (int i = 0; i < rows.Count; i++)
                    sb.Append(indent).Append("  #").Append(i).Append(' ').AppendLine(string.Join("  ", Walk(rows[i]).Select(x => Describe(x.v)).Where(x => x != null)));
            }
        }

        static void Print(StringBuilder sb)
        {
            var top = Device.Top;
            if (top == null) { sb.AppendLine("== (no activity: the app is closed)"); return; }
            var up = top is AppCompatActivity ac && ac.SupportActionBar != null && ac.SupportActionBar.Up;
            sb.AppendLine("== " + top.LayoutName + "  (" + top.GetType().FullName + ")  title: " + top.Title + (up ? "  [up]" : ""));
            if (Device.Editor != null) { sb.AppendLine("editor: " + Q(Device.Editor.Html) + "  buttons: Save, Cancel"); return; }
            Print(top.Content, sb, "");
            var items = top.Menu.Items.Where(i => i.Visible).ToList();
            if (items.Count > 0) sb.AppendLine("menu: " + string.Join(", ", items.Select(i => Name(i.ItemId) + " " + Q(i.Title) + (i.Enabled ? "" : " (disabled)"))));
            List<Dialog> ds;
            lock (Device.Dialogs) ds = Device.Dialogs.ToList();
            foreach (var dlg in ds)
            {
                if (dlg is ProgressDialog pd) { sb.AppendLine("progress: " + pd.Message?.Trim()); continue; }
                var d = (AlertDialog)dlg;
                var line = "dialog " + Q(d.Title) + ":";
                if (d.Message != null) line += " " + Regex.Replace(d.Message, @"\s*\r?\n\s*", " ").Trim();
                if (d is DatePickerDialog dp) line += " date " + dp.DatePicker.Date.ToString("yyyy-MM-dd");
                if (d is TimePickerDialog tp) line += " time " + tp.Hour.ToString("00") + ":" + tp.Minute.ToString("00");
                if (d.Items != null) line += " items: " + string.Join(" | ", d.Items.Select((s, i) => (d.Multi ? (d.Checked[i] ? "[x] " : "[ ] ") : (d.Choice == i ? "(o) " : "( ) ")) + s));
                sb.AppendLine(line + " buttons: " + string.Join(", ", d.Buttons.Values.Select(b => b.Text)));
                if (d.Custom != null) Print(d.Custom, sb, "  ");
            }
            lock (Device.Toasts) { foreach (var t in Device.Toasts) sb.AppendLine("toast: " + t); Device.Toasts.Clear(); }
            var gv = Device.Guide;
            if (gv != null) sb.AppendLine("guide " + Q(gv.Title) + ": " + Regex.Replace(gv.Text ?? "", @"\s*\n\s*", " ").Trim() + "  -> " + (gv.Target == null ? "(none)" : Name(gv.Target.Id) ?? gv.Target.GetType().Name));
        }
    }
}
