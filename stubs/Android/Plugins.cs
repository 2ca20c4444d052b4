// Stands in for the Xamarin plug-ins the app uses: Plugin.Settings (values kept in a file in the phone's data
// folder), Plugin.Connectivity (the launcher's online/offline state), the GuideView tutorial overlay, the TEditor
// HTML editor and the expandable layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using StandIn;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}
namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;
    public static class CrossSettings
    {
        static Store store;
        public static ISettings Current => store ?? Load();
        internal static ISettings Load() => store = new Store(Path.Combine(Device.DataDir, "settings.json"));
        sealed class Store : ISettings
        {
            readonly string file;
            readonly Dictionary<string, string> values;
            public Store(string f)
            {
                file = f;
                values = File.Exists(f) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
            }
            public string GetValueOrDefault(string key, string defaultValue) { lock (values) return values.TryGetValue(key, out var v) ? v : defaultValue; }
            public bool AddOrUpdateValue(string key, string value)
            {
                lock (values) { values[key] = value; File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values)); }
                return true;
            }
        }
    }
}

namespace Plugin.Connectivity.Abstractions { public interface IConnectivity { bool IsConnected { get; } } }
namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Abstractions.IConnectivity Current { get; } = new State();
        sealed class State : Abstractions.IConnectivity { public bool IsConnected => Device.Online; }
    }
}

namespace SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs
{
    public enum Gravity { Auto, Center }
    public enum DismissType { Outside, Anywhere, TargetView }
}
namespace SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners { public interface IGuideListener { void OnDismiss(View view); } }
namespace SmartDevelop.Ir.Eram.ShowCaseViewLib.Shape { class Placeholder { } }
namespace SmartDevelop.Ir.Eram.ShowCaseViewLib.Content { class Placeholder { } }
namespace SmartDevelop.Ir.Eram.ShowCaseViewLib
{
    using Configs;
    using Listeners;
    public class GuideView : Java.Lang.Object
    {
        internal string Title, Text;
        internal View Target;
        internal IGuideListener Listener;
        public void Show() => Device.Guide = this;
        internal void Dismiss() { Device.Guide = null; Listener?.OnDismiss(Target); }
        public class Builder : Java.Lang.Object
        {
            readonly GuideView g = new GuideView();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { g.Title = title; return this; }
            public Builder SetContentText(string text) { g.Text = text; return this; }
            public Builder SetTargetView(View view) { g.Target = view; return this; }
            /// <summary>
            /// Gravity and dismiss type are ignored here; the overlay goes only when Dismiss is
            /// called, not by a tap the library would handle.
            /// </summary>
            public Builder SetGravity(Gravity gravity) => this;
            public Builder SetDismissType(DismissType type) => this;
            public Builder SetGuideListener(IGuideListener listener) { g.Listener = listener; return this; }
            public GuideView Build() => (GuideView)g.MemberwiseClone();
        }
    }
}

namespace TEditor.Abstractions
{
    public class TEditorResponse
    {
        public bool IsSave { get; set; }
        public string HTML { get; set; }
    }
    public interface ITEditor { Task<TEditorResponse> ShowTEditor(string html); }
}
namespace TEditor
{
    using TEditor.Abstractions;
    public static class CrossTEditor
    {
        public static ITEditor Current { get; } = new Screen();
        sealed class Screen : ITEditor
        {
            public Task<TEditorResponse> ShowTEditor(string html)
            {
                var e = new Editor { Html = html ?? "" };
                Device.Editor = e;
                return e.Done.Task;
            }
        }
    }
}
namespace StandIn
{
    // The editor screen TEditor opens: its HTML is editable text; Save or Cancel completes the app's task.
    public sealed class Editor
    {
        public string Html;
        internal readonly TaskCompletionSource<TEditor.Abstractions.TEditorResponse> Done = new TaskCompletionSource<TEditor.Abstractions.TEditorResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
        public void Close(bool save)
        {
            Device.Editor = null;
            Done.SetResult(new TEditor.Abstractions.TEditorResponse { IsSave = save, HTML = Html });
        }
    }
}

namespace Com.Github.Aakira.Expandablelayout
{
    public class ExpandableRelativeLayout : Android.Widget.RelativeLayout
    {
        internal bool Expanded = true;
        /// <summary>
        /// The state changes at once, with no animation and no expand or collapse callbacks as in
        /// the library's layout.
        /// </summary>
        public void Collapse() => Expanded = false;
        public void Toggle() => Expanded = !Expanded;
    }
}
