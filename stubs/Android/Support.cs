// Stands in for the Android support libraries: V4 (App, View, Widget, Content), V7 AppCompat (App, Widget,
// View.Menu) and Design (Widget, Internal).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object { }
    public class FragmentManager : Java.Lang.Object { }
    public abstract class FragmentPagerAdapter : Java.Lang.Object
    {
        public FragmentPagerAdapter(FragmentManager fm) { }
        public abstract int Count { get; }
        public abstract Fragment GetItem(int position);
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }
}
namespace Android.Support.V4.View { public class ViewPager : ViewGroup { } }
namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public event EventHandler Refresh;
        internal void Swipe() => Refresh?.Invoke(this, EventArgs.Empty);
    }
}
namespace Android.Support.V4.Content { class Placeholder { } }

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { Bar = toolbar; SupportActionBar = toolbar == null ? null : new ActionBar(); }
        /// <summary>
        /// This always gives false here; AppCompat's default goes up to a parent activity declared
        /// in the manifest and returns true when it does.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;
        internal override string Title => SupportActionBar?.Title ?? base.Title;
    }
    public class ActionBar : Java.Lang.Object
    {
        internal bool Up;
        public string Title { get; set; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => Up = showHomeAsUp;
    }
}

namespace Android.Support.V7.Widget
{
    // The action bar: it shows the options-menu items, so each can be found by its id (e.g. as a guide target).
    public class Toolbar : ViewGroup
    {
        internal void ShowItems(OptionsMenu m)
        {
            RemoveAllViews();
            foreach (var i in m.Items) AddView(new ItemView { Id = i.ItemId });
        }
        internal class ItemView : Android.Views.View { }
    }
}

namespace Android.Support.V7.View.Menu
{
    public sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        internal readonly OptionsMenu Menu;
        internal MenuItemImpl(OptionsMenu m) { Menu = m; }
        public int ItemId { get; internal set; }
        internal string Title;
        internal int Icon;
        internal bool Visible = true, Enabled = true;
        public bool IsChecked { get; internal set; }
        public IMenuItem SetIcon(int iconRes) { Icon = iconRes; return this; }
        public IMenuItem SetVisible(bool visible) { Visible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { Enabled = enabled; return this; }
    }
}

namespace Android.Support.Design.Internal
{
    public class BottomNavigationMenuView : ViewGroup
    {
        /// <summary>
        /// Nothing here reads this field, so setting it by reflection changes nothing, while in the
        /// design library it turns item shifting on and off.
        /// </summary>
        bool mShiftingMode = true;
    }
    public class BottomNavigationItemView : FrameLayout
    {
        internal bool Shifting = true;
        public Android.Support.V7.View.Menu.MenuItemImpl ItemData { get; internal set; }
        public void SetShiftingMode(bool enabled) => Shifting = enabled;
        public void SetChecked(bool isChecked) => ItemData.IsChecked = isChecked;
    }
}

namespace Android.Support.Design.Widget
{
    using Android.Support.Design.Internal;

    public class BottomNavigationView : FrameLayout
    {
        internal readonly OptionsMenu Menu;
        public BottomNavigationView() { Menu = new OptionsMenu(i => { Choose(i); return true; }); }
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        internal void Choose(IMenuItem item)
        {
            // The item is checked before listeners run and their answer is ignored; in the design
            // library a listener can refuse the selection and keep the old item checked.
            foreach (var i in Menu.Items) i.IsChecked = i == item;
            NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(item));
        }
        internal override void Inflated(XElement e)
        {
            base.Inflated(e);
            var m = Res.Attr(e, "menu", Res.App);
            if (m != null) new MenuInflater().Inflate(Res.Ref(m, "Menu"), Menu);
            if (Menu.Items.Count > 0) Menu.Items[0].IsChecked = true;
            var mv = new BottomNavigationMenuView();
            foreach (var i in Menu.Items) mv.AddView(new BottomNavigationItemView { Id = i.ItemId, ItemData = i });
            AddView(mv);
        }
        public class NavigationItemSelectedEventArgs : EventArgs
        {
            internal NavigationItemSelectedEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }
    }

    public class TabLayout : FrameLayout
    {
        internal readonly List<Tab> Tabs = new List<Tab>();
        internal Tab Current;
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public Tab NewTab() => new Tab(this);
        public void AddTab(Tab tab) { Tabs.Add(tab); if (Current == null) Select(tab); }
        public Tab GetTabAt(int index) => index >= 0 && index < Tabs.Count ? Tabs[index] : null;
        /// <summary>
        /// This does nothing here; the design library builds tabs from the pager adapter's titles
        /// and keeps tab and page in step.
        /// </summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager) { }
        internal void Select(Tab t)
        {
            if (t == Current) return;
            Current = t;
            TabSelected?.Invoke(this, new TabSelectedEventArgs(t));
        }
        public class Tab : Java.Lang.Object
        {
            internal readonly TabLayout Parent;
            internal string Text;
            internal Tab(TabLayout p) { Parent = p; }
            public int Position => Parent.Tabs.IndexOf(this);
            public Tab SetText(string text) { Text = text; return this; }
            public void Select() => Parent.Select(this);
        }
        public class TabSelectedEventArgs : EventArgs
        {
            internal TabSelectedEventArgs(Tab t) { Tab = t; }
            public Tab Tab { get; }
        }
    }
}
