// Stand-in for the Android device, Mono.Android, the support libraries (v4, v7, design) and Google Mobile Ads: only the
// members that BookStore calls, and the few that the example device and the tests use to see the screen and tap.
// Nothing is drawn, and ads serve nothing; layouts and menus are read from the app's Resources.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application
    {
        public static Context Context { get; } = new Context();
        // What Toast, Snackbar, AlertDialog and the ads have shown, for the device to print.
        public static readonly ConcurrentQueue<string> Messages = new();
    }

    public class Activity : Context
    {
        // Every activity started, in order; the last one not finishing is on screen.
        public static readonly List<Activity> Started = new();
        public static Activity Top { get { lock (Started) return Started.LastOrDefault(a => !a.IsFinishing); } }
        public Intent Intent { get; internal set; }
        public string Title { get; set; }
        public bool IsFinishing { get; private set; }
        public IMenu OptionsMenu { get; } = new Menu();
        public View Content { get; private set; }
        public readonly List<View> Dialogs = new();
        public View Screen => Dialogs.LastOrDefault() ?? Content;
        public LayoutInflater LayoutInflater => new LayoutInflater();
        public MenuInflater MenuInflater => new MenuInflater();

        public void SetContentView(int layoutResID) => Content = LayoutInflater.Inflate(layoutResID, null, false);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);
        /// <summary>
        /// Runs the action at once on the calling thread; Android posts it to the UI thread when
        /// called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// OnPause and OnDestroy run here synchronously, inside Finish; Android calls them later,
        /// after Finish returns.
        /// </summary>
        public void Finish() { IsFinishing = true; OnPause(); OnDestroy(); }
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnDestroy() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
    }

    public class Dialog { public Window Window { get; } = new Window(); }

    public class AlertDialog
    {
        string title, message;
        public void SetTitle(string title) => this.title = title;
        public void SetMessage(string message) => this.message = message;
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void Show() => Application.Messages.Enqueue(title + " " + message);
        public void Dismiss() { }
        public class Builder { public Builder(Context context) { } public AlertDialog Create() => new AlertDialog(); }
    }
}

namespace Android.Content
{
    public class Context
    {
        static readonly ConcurrentDictionary<string, SharedPreferences> preferences = new();
        public AssetManager Assets { get; } = new AssetManager();
        public Resources Resources { get; } = new Resources();
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => preferences.GetOrAdd(name, _ => new SharedPreferences());

        // Creates the activity that the intent names, runs it up to the screen, and finishes this one if it keeps no history.
        public void StartActivity(Intent intent)
        {
            AppResources.App ??= intent.Type.Assembly;
            var activity = (Activity)Activator.CreateInstance(intent.Type);
            activity.Intent = intent;
            activity.Title = intent.Type.GetCustomAttribute<ActivityAttribute>()?.Label;
            // The new activity is created and resumed synchronously inside StartActivity, before
            // the caller's code continues; Android starts it only after the caller returns.
            activity.OnCreate(null);
            activity.OnResume();
            activity.OnCreateOptionsMenu(activity.OptionsMenu);
            lock (Activity.Started) Activity.Started.Add(activity);
            if (GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) ((Activity)this).Finish();
        }
    }

    public class Intent
    {
        readonly Dictionary<string, string> extras = new();
        public Type Type { get; }
        public Intent(Context packageContext, Type type) => Type = type;
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name);
    }

    public enum FileCreationMode { Private }
    public interface ISharedPreferences { string GetString(string key, string defValue); ISharedPreferencesEditor Edit(); }
    public interface ISharedPreferencesEditor { ISharedPreferencesEditor PutString(string key, string value); void Apply(); }

    // Kept in memory for the process; a null value removes the key.
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly ConcurrentDictionary<string, string> values = new();
        public string GetString(string key, string defValue) => values.GetValueOrDefault(key) ?? defValue;
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = value; return this; }
        public void Apply() { }
    }

    // Finds a resource's name on the app's Resource class and reads its file from the app's output folder.
    static class AppResources
    {
        internal static Assembly App;
        internal static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static Type Kind(string kind) => App.GetTypes().First(t => t.Name == "Resource" && !t.IsNested).GetNestedType(kind);
        internal static string Name(string kind, int id) => Kind(kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;
        internal static int Id(XElement e) => e.Attribute(A + "id") is { } id ? (int)Kind("Id").GetField(id.Value.Split('/')[1]).GetValue(null) : 0;
        internal static XElement Xml(string folder, string name) => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", folder, name + ".xml"));
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public string GetString(int id) => AppResources.Xml("values", "strings").Elements().First(e => (string)e.Attribute("name") == AppResources.Name("String", id)).Value;
    }
    public class AssetManager { public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName)); }
}

namespace Android.Content.PM { public enum ScreenOrientation { Portrait = 1 } }

namespace Android.OS
{
    public class Bundle : Dictionary<string, string>
    {
        public void PutString(string key, string value) => this[key] = value;
        public string GetString(string key) => this.GetValueOrDefault(key);
    }
    public class PersistableBundle { }
    public static class StrictMode
    {
        public static void SetThreadPolicy(ThreadPolicy policy) { }
        public class ThreadPolicy { public class Builder { public Builder PermitAll() => this; public ThreadPolicy Build() => new ThreadPolicy(); } }
    }
}

namespace Android.Runtime { class Placeholder { } }

namespace Java.IO { public class IOException : Exception { } }

namespace Android.Graphics
{
    public class Bitmap { }
    public record struct Color(int R, int G, int B)
    {
        /// <summary>
        /// Only hex strings parse, and the alpha byte of #AARRGGBB is dropped; Android's parseColor
        /// also accepts colour names, which throw a FormatException here.
        /// </summary>
        public static Color ParseColor(string colorString) { var v = Convert.ToInt32(colorString[1..], 16); return new Color(v >> 16 & 255, v >> 8 & 255, v & 255); }
        public override string ToString() => $"#{R:X2}{G:X2}{B:X2}";
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible, Gone }
    public enum WindowFeatures { NoTitle = 1 }
    public class WindowManagerLayoutParams { public int WindowAnimations { get; set; } }
    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
        /// <summary>
        /// Does nothing and always reports success.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;
    }

    public class View
    {
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public View RootView => Parent?.RootView ?? this;
        public event EventHandler Click;
        public virtual bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return true; }
        internal virtual View Find(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)Find(id);
    }

    public class ViewGroup : View
    {
        public readonly List<View> Children = new();
        public void AddView(View child) { child.Parent = this; Children.Add(child); }
        /// <summary>
        /// Unlike Android, the removed children keep their Parent.
        /// </summary>
        public void RemoveAllViews() => Children.Clear();
        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        public static LayoutInflater From(Context context) => new LayoutInflater();
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Make(AppResources.Xml("layout", AppResources.Name("Layout", resource)));
            if (attachToRoot) root.AddView(view);
            return view;
        }

        // An element becomes the stand-in type of its name (a dotted Java name through its Xamarin namespace), else a plain ViewGroup.
        static View Make(XElement e)
        {
            var n = e.Name.LocalName;
            var a = typeof(View).Assembly;
            var type = n.Contains('.') ? a.GetType(string.Concat(n.Replace("com.google.", "").Split('.').Select(s => "." + char.ToUpper(s[0]) + s[1..]))[1..])
                : new[] { "Widget", "Webkit", "Views" }.Select(ns => a.GetType($"Android.{ns}.{n}")).FirstOrDefault(t => t != null);
            var view = (View)Activator.CreateInstance(type ?? typeof(ViewGroup));
            view.Id = AppResources.Id(e);
            if (view is TextView text) text.Text = (string)e.Attribute(AppResources.A + "text");
            foreach (var child in e.Elements()) ((ViewGroup)view).AddView(Make(child));
            return view;
        }
    }

    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in AppResources.Xml("menu", AppResources.Name("Menu", menuRes)).Elements("item"))
                menu.Add(0, AppResources.Id(item), 0, (string)item.Attribute(AppResources.A + "title"));
        }
    }

    public interface IMenuItem { int ItemId { get; } string Title { get; } IMenuItem SetIcon(int iconRes); }
    public interface IMenu { IMenuItem Add(int groupId, int itemId, int order, string title); IMenuItem FindItem(int id); IMenuItem GetItem(int index); int Size(); }
    class Menu : List<IMenuItem>, IMenu
    {
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var item = new MenuItem(itemId, title); Add(item); return item; }
        public IMenuItem FindItem(int id) => Find(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => this[index];
        public int Size() => Count;
    }
    record MenuItem(int ItemId, string Title) : IMenuItem { public IMenuItem SetIcon(int iconRes) => this; }
}

namespace Android.Widget
{
    public class TextView : View { public string Text { get; set; } }
    public class Button : TextView { }
    public class RadioButton : Button
    {
        bool isChecked;
        // Checking one unchecks the radio buttons beside it, as in a RadioGroup.
        public bool Checked
        {
            get => isChecked;
            set { if (value) foreach (var r in Parent.Children.OfType<RadioButton>()) r.isChecked = false; isChecked = value; }
        }
        public override bool PerformClick() { Checked = true; return base.PerformClick(); }
    }
    public class ProgressBar : View { public int Progress { get; set; } }

    public class AdapterView : ViewGroup
    {
        public event EventHandler<ItemClickEventArgs> ItemClick;
        /// <summary>
        /// The view and id arguments are ignored; handlers get only the position, unlike Android's
        /// event, which also carries the view and id.
        /// </summary>
        public bool PerformItemClick(View view, int position, long id) { ItemClick?.Invoke(this, new ItemClickEventArgs(position)); return true; }
        public class ItemClickEventArgs(int position) : EventArgs { public int Position { get; } = position; }
    }
    public class ListView : AdapterView { public BaseAdapter Adapter { get; set; } }
    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
    public abstract class BaseAdapter<T> : BaseAdapter { public abstract T this[int position] { get; } }

    public enum ToastLength { Short, Long }
    public class Toast
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Application.Messages.Enqueue(text);
    }
}

namespace Android.Webkit
{
    public class WebSettings { public bool JavaScriptEnabled { get; set; } }
    public class WebView : View
    {
        WebViewClient client;
        public WebSettings Settings { get; } = new WebSettings();
        public int Progress { get; private set; }
        public string Html { get; private set; }
        public Color BackgroundColor { get; private set; }
        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        /// <summary>
        /// Loads nothing and raises no WebViewClient callbacks.
        /// </summary>
        public void LoadUrl(string url) { }
        /// <summary>
        /// Finishes synchronously: OnPageStarted and OnPageFinished both run before this returns,
        /// whereas Android loads asynchronously.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Progress = 0;
            client?.OnPageStarted(this, baseUrl, null);
            Html = data;
            Progress = 100;
            client?.OnPageFinished(this, baseUrl);
        }
    }
    public class WebViewClient
    {
        [Obsolete] public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnLoadResource(WebView view, string url) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }
}

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment
    {
        public Activity Activity { get; private set; }
        public Context Context => Activity;
        public View View { get; private set; }
        public Bundle Arguments { get; set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        internal void Attach(Activity activity, ViewGroup container)
        {
            Activity = activity;
            OnCreate(null);
            View = OnCreateView(activity.LayoutInflater, container, null);
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; } = new Dialog();
        public void Show(FragmentTransaction transaction, string tag)
        {
            // The fragment is attached and its view shown at once, with no container; Android
            // commits the show asynchronously.
            Attach(transaction.Activity, null);
            Activity.Dialogs.Add(View);
            OnActivityCreated(null);
        }
        /// <summary>
        /// Only removes the view; no lifecycle callbacks run.
        /// </summary>
        public void Dismiss() => Activity.Dialogs.Remove(View);
    }

    public class FragmentManager(Activity activity) { public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity); }
    public class FragmentTransaction(Activity activity)
    {
        Action commit;
        internal Activity Activity => activity;
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            commit += () =>
            {
                var container = activity.FindViewById<ViewGroup>(containerViewId);
                fragment.Attach(activity, container);
                container.RemoveAllViews();
                container.AddView(fragment.View);
            };
            return this;
        }
        /// <summary>
        /// Runs the queued replacements at once and returns 0; Android schedules the commit and
        /// returns a negative number unless the transaction was added to the back stack.
        /// </summary>
        public int Commit() { commit?.Invoke(); return 0; }
    }
}

namespace Android.Support.V4.View { public static class GravityCompat { public const int Start = 8388611; } }

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        bool open;
        public void AddDrawerListener(object listener) { }
        /// <summary>
        /// The gravity is ignored: one flag serves every side, and opening or closing takes effect
        /// at once with no listener called.
        /// </summary>
        public bool IsDrawerOpen(int gravity) => open;
        public void OpenDrawer(int gravity) => open = true;
        public void CloseDrawer(int gravity) => open = false;
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
        public Android.Support.V4.App.FragmentManager SupportFragmentManager => new(this);
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { }
    }
    public class ActionBarDrawerToggle
    {
        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
        public void SyncState() { }
    }
}

namespace Android.Support.V7.Widget { public class Toolbar : ViewGroup { } }

namespace Android.Support.V7.Widget.Helper { class Placeholder { } }

namespace Android.Support.Design.Widget
{
    public class NavigationView : ViewGroup
    {
        public IMenu Menu { get; } = new Menu();
        public IOnNavigationItemSelectedListener Listener { get; private set; }
        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => Listener = listener;
        public interface IOnNavigationItemSelectedListener { bool OnNavigationItemSelected(IMenuItem menuItem); }
    }
    public class FloatingActionButton : View
    {
        public void Hide() => Visibility = ViewStates.Gone;
        public void Show() => Visibility = ViewStates.Visible;
    }
    public class Snackbar
    {
        public const int LengthLong = 0;
        string text;
        /// <summary>
        /// The view and duration are ignored.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar { text = text };
        public void Show() => Application.Messages.Enqueue(text);
    }
}

namespace Android.Gms.Ads
{
    public class AdSize { public static readonly AdSize Banner = new AdSize(); }
    public class AdRequest { public class Builder { public AdRequest Build() => new AdRequest(); } }
    public class AdListener
    {
        public virtual void OnAdClosed() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
    }
    public class AdView : ViewGroup
    {
        public AdView() { }
        public AdView(Context context) { }
        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Marks the banner loaded at once; nothing is fetched.
        /// </summary>
        public void LoadAd(AdRequest request) => IsLoaded = true;
        public void Pause() { }
        public void Resume() { }
    }
    // Show() records the ad as shown, unloads it and closes it at once.
    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }
        /// <summary>
        /// Loads instantly, with no network and no AdListener callback on load.
        /// </summary>
        public void LoadAd(AdRequest request) { IsLoaded = true; Application.Messages.Enqueue("Interstitial loaded"); }
        public void Show() { IsLoaded = false; Application.Messages.Enqueue("Interstitial shown"); AdListener?.OnAdClosed(); }
    }
}
