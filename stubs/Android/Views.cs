// Stands in for Android.Views, Android.Widget, Android.Webkit and Android.Text of Mono.Android: views keep
// their state, fire their events, are found by id and are built from the app's layout and menu XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Support.V7.View.Menu;
using StandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MenuPerformFlags { None = 0 }
    public interface IViewParent { }
    public class MotionEvent : Java.Lang.Object { }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        internal int Background;
        public event EventHandler Click;
        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public void SetBackgroundResource(int resid) => Background = resid;
        /// <summary>
        /// The listener is dropped and OnTouch is never called, unlike Android, which passes each
        /// touch on this view to it.
        /// </summary>
        public void SetOnTouchListener(IOnTouchListener l) { }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        internal virtual View Find(int id) => Id == id ? this : null;
        internal bool HasClick => Click != null;
        internal virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        internal virtual void Inflated(XElement e)
        {
            var v = Res.Attr(e, "visibility");
            Visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
        }
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();
        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public void RemoveAllViews() { foreach (var c in Children) c.Parent = null; Children.Clear(); }
        internal void AddView(View v)
        {
            if (v.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            v.Parent = this; Children.Add(v);
        }
        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(c => c != null);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var v = Res.Inflate(Res.Xml("layout", resource));
            if (root == null || !attachToRoot) return v;
            root.AddView(v);
            return root;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            // Items inside a group are taken; any item element nested in a submenu is not, unlike
            // Android's MenuInflater, which builds submenus.
            foreach (var e in Res.Xml("menu", menuRes).Elements().SelectMany(e => e.Name.LocalName == "group" ? e.Elements() : new[] { e }).Where(e => e.Name.LocalName == "item"))
                ((OptionsMenu)menu).Items.Add(new MenuItemImpl((OptionsMenu)menu)
                {
                    ItemId = Res.Ref(Res.Attr(e, "id"), "Id"),
                    Title = Res.Text(Res.Attr(e, "title")),
                    Icon = Res.Ref(Res.Attr(e, "icon"), "Drawable"),
                    Visible = Res.Attr(e, "visible") != "false",
                    Enabled = Res.Attr(e, "enabled") != "false",
                });
        }
    }

    public interface IMenu
    {
        void Clear();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        bool PerformIdentifierAction(int id, MenuPerformFlags flags);
    }
    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
    }
}

namespace StandIn
{
    public sealed class OptionsMenu : Android.Views.IMenu
    {
        public readonly List<MenuItemImpl> Items = new List<MenuItemImpl>();
        internal readonly Func<Android.Views.IMenuItem, bool> Select;
        public OptionsMenu(Func<Android.Views.IMenuItem, bool> select) { Select = select; }
        public void Clear() => Items.Clear();
        public Android.Views.IMenuItem GetItem(int index) => Items[index];
        public Android.Views.IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        /// <summary>
        /// Disabled items are still selected here; Android's menu returns false for them without
        /// acting.
        /// </summary>
        public bool PerformIdentifierAction(int id, Android.Views.MenuPerformFlags flags) { var i = FindItem(id); return i != null && Select(i); }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        string text = "";
        internal string Hint;
        public string Text
        {
            get => text;
            set { text = value ?? ""; TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs()); }
        }
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        internal override void Inflated(XElement e)
        {
            base.Inflated(e);
            text = Res.Text(Res.Attr(e, "text")) ?? "";
            Hint = Res.Text(Res.Attr(e, "hint"));
        }
    }
    public class EditText : TextView { }
    public class Button : TextView { }
    public class CompoundButton : Button
    {
        bool isChecked;
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value && this is RadioButton && Parent is RadioGroup g)
                    foreach (var r in g.Children.OfType<RadioButton>().Where(r => r != this)) r.Checked = false;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
            }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public class CheckedChangeEventArgs : EventArgs { internal CheckedChangeEventArgs() { } }
        internal override void PerformClick() { Checked = this is RadioButton || !Checked; base.PerformClick(); }
        internal override void Inflated(XElement e) { base.Inflated(e); isChecked = Res.Attr(e, "checked") == "true"; }
    }
    public class CheckBox : CompoundButton { }
    public class Switch : CompoundButton { }
    public class RadioButton : CompoundButton { }

    public class ImageView : View
    {
        internal int Image;
        public void SetImageResource(int resId) => Image = resId;
        internal override void Inflated(XElement e) { base.Inflated(e); Image = Res.Ref(Res.Attr(e, "src"), "Drawable"); }
    }
    public class ImageButton : ImageView { }

    public class ProgressBar : View
    {
        public int Progress { get; set; }
        /// <summary>
        /// Progress is not clamped to 0 through Max here as it is on Android, and the animate flag
        /// below is ignored.
        /// </summary>
        public int Max { get; set; } = 100;
        public void SetProgress(int progress, bool animate) => Progress = progress;
    }
    public class SeekBar : ProgressBar { }

    public class FrameLayout : ViewGroup { }
    public class LinearLayout : ViewGroup { }
    public class RelativeLayout : ViewGroup { }
    public class ScrollView : FrameLayout { }
    public class RadioGroup : LinearLayout { }

    public interface IListAdapter { }
    public interface ISpinnerAdapter { }
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public class AdapterView : ViewGroup
    {
        internal BaseAdapter Source;
        List<View> rows;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        internal void SetSource(object a) { Source = (BaseAdapter)a; rows = null; }
        // The rows the adapter gives (as a phone lays them out when the list is drawn).
        internal List<View> Rows()
        {
            // Rows are made for every position at once and kept until another adapter is set,
            // while a phone builds only visible rows and asks the adapter again when it redraws;
            // convertView is always null here, so no row is reused.
            if (rows != null || Source == null) return rows ?? new List<View>();
            rows = new List<View>();
            for (int i = 0; i < Source.Count; i++) { var r = Source.GetView(i, null, this); if (r != null) { r.Parent = this; rows.Add(r); } }
            return rows;
        }
        internal virtual void Pick(int position)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
        }
        internal void Selected(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
        public class ItemClickEventArgs : EventArgs { internal ItemClickEventArgs(int p) { Position = p; } public int Position { get; } }
        public class ItemSelectedEventArgs : EventArgs { internal ItemSelectedEventArgs(int p) { Position = p; } public int Position { get; } }
    }
    public class ListView : AdapterView
    {
        public ListView() { }
        public ListView(Context context) { }
        public IListAdapter Adapter { set => SetSource(value); }
    }
    public class Spinner : AdapterView
    {
        internal int Selection = -1;
        int fired = -1;
        public ISpinnerAdapter Adapter { set { SetSource(value); Selection = Source.Count > 0 ? 0 : -1; fired = -1; Layout(); } }
        public void SetSelection(int position) { Selection = position; Layout(); }
        // As on a phone, ItemSelected fires when the list is next laid out and the selection has changed.
        void Layout() => Device.Post(() => { if (Selection != fired && Selection >= 0 && Selection < Source.Count) { fired = Selection; Selected(Selection); } });
        internal override void Pick(int position) { SetSelection(position); }
    }

    public class DatePicker : View
    {
        internal DateTime Date;
        /// <summary>
        /// There is no upper bound unless one is set, and the bound is never applied to Date;
        /// Android's picker has a fixed default maximum and keeps its date within it.
        /// </summary>
        public long MaxDate { get; set; } = long.MaxValue;
    }
    public class SearchView : View
    {
        public class QueryTextChangeEventArgs : EventArgs { public string NewText { get; internal set; } }
    }

    public enum ToastLength { Short, Long }
    public class Toast : Java.Lang.Object
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        /// <summary>
        /// Nothing is displayed and the duration is ignored; the text is only added to
        /// Device.Toasts under its lock.
        /// </summary>
        public void Show() { lock (Device.Toasts) Device.Toasts.Add(text); }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.ViewGroup
    {
        internal string Html;
        /// <summary>
        /// These clears do nothing because no history, form data or cache is kept here.
        /// </summary>
        public void ClearHistory() { }
        public void ClearFormData() { }
        public void ClearCache(bool includeDiskFiles) { }
        /// <summary>
        /// Only the markup is kept: no page is loaded or rendered, and the MIME type, encoding,
        /// base URL and history URL are ignored, so relative links are not resolved as Android's
        /// WebView would.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding) => Html = data;
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Html = data;
    }
}

namespace Android.Text { public class TextChangedEventArgs : EventArgs { } }
namespace Android.Text.Style { class Placeholder { } }
namespace Android.Text.Method { class Placeholder { } }
namespace Android.Views.InputMethods { class Placeholder { } }
namespace Android.Graphics { class Placeholder { } }
namespace Android.Graphics.Drawables { class Placeholder { } }
namespace Android.Net { class Placeholder { } }
namespace Android.Hardware { class Placeholder { } }
namespace Android.Speech.Tts { class Placeholder { } }
namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}
