// Stands in for Android.App, Android.Content and Android.OS of Mono.Android: activities on the phone's
// back stack, fragments, dialogs, toasts, intents, Handler on the virtual clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    public class Activity : Context
    {
        internal readonly FrameLayout Content = new FrameLayout();
        internal readonly OptionsMenu Menu;
        internal string LayoutName;
        internal Android.Support.V7.Widget.Toolbar Bar;
        bool menuPending;
        public Activity() { Menu = new OptionsMenu(i => Select(i)); FragmentManager = new FragmentManager(this); }
        public Intent Intent { get; internal set; }
        public FragmentManager FragmentManager { get; }
        public MenuInflater MenuInflater => new MenuInflater();
        public LayoutInflater LayoutInflater => new LayoutInflater();
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            Content.AddView(Res.Inflate(Res.Xml("layout", layoutResID)));
            LayoutName = Res.Name("Layout", layoutResID);
        }
        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public void StartActivity(Intent intent) => Device.Start(intent.Type, intent);
        public void StartActivity(Type type) => Device.Start(type, null);
        public void Finish() => Device.Finish(this);

        internal virtual string Title => GetType().GetCustomAttributes(typeof(ActivityAttribute), false).OfType<ActivityAttribute>().FirstOrDefault()?.Label;
        internal void Create() { OnCreate(null); InvalidateMenu(); }
        internal void InvalidateMenu()
        {
            if (menuPending) return;
            menuPending = true;
            Device.Post(() =>
            {
                menuPending = false;
                Menu.Clear();
                OnCreateOptionsMenu(Menu);
                foreach (var f in FragmentManager.Added.Where(f => f.HasMenu).ToList()) f.OnCreateOptionsMenu(Menu, MenuInflater);
                OnPrepareOptionsMenu(Menu);
                Bar?.ShowItems(Menu);
            });
        }
        internal bool Select(IMenuItem item) => OnOptionsItemSelected(item) || FragmentManager.Added.Where(f => f.HasMenu).ToList().Any(f => f.OnOptionsItemSelected(item));
        internal void Destroy() { foreach (var f in FragmentManager.Added.ToList()) FragmentManager.Remove(f); }
    }

    public class Dialog : Java.Lang.Object
    {
        internal string Title;
        internal bool Cancelable = true;
        public void Show() { lock (Device.Dialogs) if (!Device.Dialogs.Contains(this)) Device.Dialogs.Add(this); }
        /// <summary>
        /// Hide and Dismiss both drop the dialog from Device.Dialogs here. On Android, hide keeps
        /// the dialog so show can bring it back, and dismiss ends it.
        /// </summary>
        public void Hide() { lock (Device.Dialogs) Device.Dialogs.Remove(this); }
        public void Dismiss() => Hide();
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetTitle(string title) => Title = title;
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal View View;
        internal FrameLayout Custom;
        internal string[] Items;
        internal bool[] Checked;
        internal int Choice = -1;
        internal bool Multi;
        internal EventHandler<DialogClickEventArgs> OnItem;
        internal EventHandler<DialogMultiChoiceClickEventArgs> OnMulti;
        internal SortedDictionary<int, (string Text, Action<AlertDialog> Run)> Buttons = new SortedDictionary<int, (string, Action<AlertDialog>)>();
        public void SetMessage(string message) => Message = message;
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Button(-2, text, handler);
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) => Button(-3, text, handler);
        internal void Button(int which, string text, EventHandler<DialogClickEventArgs> h) => Buttons[which] = (text, d => h?.Invoke(d, new DialogClickEventArgs(which)));
        internal void Press(int which) { Buttons[which].Run(this); Dismiss(); }
        internal void Choose(int i)
        {
            if (Multi) { Checked[i] = !Checked[i]; OnMulti?.Invoke(this, new DialogMultiChoiceClickEventArgs(i, Checked[i])); }
            else { Choice = i; OnItem?.Invoke(this, new DialogClickEventArgs(i)); }
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog p = new AlertDialog();
            /// <summary>
            /// The context is ignored here. Android's builder takes its theme and window from it.
            /// </summary>
            public Builder(Context context) { }
            public Builder SetTitle(string title) { p.Title = title; return this; }
            public Builder SetMessage(string message) { p.Message = message; return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-3, text, handler); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { p.Button(-1, text, handler); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { p.Items = items; p.Choice = checkedItem; p.OnItem = handler; return this; }
            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) { p.Items = items; p.Checked = checkedItems ?? new bool[items.Length]; p.Multi = true; p.OnMulti = handler; return this; }
            public Builder SetView(View view) { p.View = view; return this; }
            public AlertDialog Create()
            {
                var d = (AlertDialog)p.MemberwiseClone();
                d.Buttons = new SortedDictionary<int, (string, Action<AlertDialog>)>(p.Buttons);
                if (d.View != null) { d.Custom = new FrameLayout(); d.Custom.AddView(d.View); }
                return d;
            }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public enum ProgressDialogStyle { Spinner }
    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// The context is ignored, and SetProgressStyle and Indeterminate change nothing here. On
        /// Android they set whether a spinner or a bar is shown.
        /// </summary>
        public ProgressDialog(Context context) { }
        public bool Indeterminate { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }

    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        {
            DatePicker = new DatePicker { Date = new DateTime(year, monthOfYear + 1, dayOfMonth) };
            Buttons[-1] = ("OK", d => callBack?.Invoke(d, new DateSetEventArgs(DatePicker.Date)));
            Buttons[-2] = ("Cancel", d => { });
        }
        public DatePicker DatePicker { get; }
        public class DateSetEventArgs : EventArgs
        {
            internal DateSetEventArgs(DateTime d) { Date = d; }
            public DateTime Date { get; }
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        internal int Hour, Minute;
        /// <summary>
        /// is24HourView is ignored here. On Android it picks the 12- or 24-hour picker.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
        {
            Hour = hourOfDay; Minute = minute;
            Buttons[-1] = ("OK", d => callBack?.Invoke(d, new TimeSetEventArgs(Hour, Minute)));
            Buttons[-2] = ("Cancel", d => { });
        }
        public class TimeSetEventArgs : EventArgs
        {
            internal TimeSetEventArgs(int h, int m) { HourOfDay = h; Minute = m; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal bool HasMenu;
        internal int ContainerId;
        internal View Root;
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager => Activity?.FragmentManager;
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnDetach() { }
        public void SetHasOptionsMenu(bool hasMenu) { HasMenu = hasMenu; if (Activity != null) Activity.InvalidateMenu(); }
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }
    public class DialogFragment : Fragment { }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Owner;
        internal readonly List<Fragment> Added = new List<Fragment>();
        internal FragmentManager(Activity a) { Owner = a; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        internal void Remove(Fragment f)
        {
            Added.Remove(f);
            if (f.HasMenu) Owner.InvalidateMenu();
            // Only OnDetach is called on removal here. Android runs the fragment's pause, stop,
            // destroy-view and destroy callbacks before it.
            f.OnDetach();
            f.Activity = null;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager fm;
        readonly List<(int id, Fragment f)> ops = new List<(int, Fragment)>();
        internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add((containerViewId, fragment)); return this; }
        /// <summary>
        /// Always returns 0 here. Android returns the back-stack entry id, or a negative number
        /// when the transaction wasn't added to the back stack.
        /// </summary>
        public int Commit() { Device.Post(Run); return 0; }
        static bool Shown(View v, View root) => v == root || v.Parent is View p && Shown(p, root);
        void Run()
        {
            foreach (var (id, f) in ops)
            {
                var a = fm.Owner;
                var container = a.FindViewById(id) as ViewGroup ?? throw new InvalidOperationException("No view found for id 0x" + id.ToString("x") + " (" + Res.Name("Id", id) + ") for fragment " + f.GetType().Name);
                // The fragment whose own view is the container, and any whose view has left the screen, are no longer shown.
                foreach (var old in fm.Added.Where(x => x.ContainerId == id || x.Root == container).ToList()) fm.Remove(old);
                container.RemoveAllViews();
                f.Activity = a; f.ContainerId = id; fm.Added.Add(f);
                f.OnCreate(null);
                var v = f.Root = f.OnCreateView(a.LayoutInflater, container, null);
                if (v != null) container.AddView(v);
                if (f.HasMenu) a.InvalidateMenu();
                foreach (var gone in fm.Added.Where(x => x.Root != null && !Shown(x.Root, a.Content)).ToList()) fm.Remove(gone);
            }
        }
    }

    public class ActionBar : Java.Lang.Object { }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object { }
    public class Intent : Java.Lang.Object
    {
        internal readonly Type Type;
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();
        /// <summary>
        /// The context is ignored, and only string extras exist in this stub. Android's Intent
        /// takes many value types.
        /// </summary>
        public Intent(Context packageContext, Type type) { Type = type; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
    }
    public interface IDialogInterface { }
    public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        internal DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
        public int Which { get; }
        public bool IsChecked { get; }
    }
}
namespace Android.Content.Res { class Placeholder { } }
namespace Android.Content.PM { class Placeholder { } }

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object { }
    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// The delay runs on the virtual clock, which moves only in Looper.Advance, and this always
        /// returns true. Android's handler counts real uptime and returns false when its looper is
        /// quitting.
        /// </summary>
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { Looper.Main.At(Looper.Main.Now + delayMillis, r.Run, (this, r)); return true; }
        public void RemoveCallbacks(Java.Lang.IRunnable r) => Looper.Main.Cancel((this, r));
    }
    public static class Environment
    {
        /// <summary>
        /// Returns a folder named sdcard under Device.DataDir, created on each read, instead of the
        /// device's shared storage.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Directory.CreateDirectory(Path.Combine(Device.DataDir, "sdcard")).FullName);
    }
}
