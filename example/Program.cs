// The device: starts BookStore's launcher activity, then after each line typed prints the screen as text.
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BookStoreUpdate;
using System.Reflection;

// Yields a visible view and then, for groups, each visible descendant depth-first; a view that is
// not Visible hides its whole subtree.
IEnumerable<View> Visible(View v) => v.Visibility != ViewStates.Visible ? [] : v is ViewGroup g ? g.Children.SelectMany(Visible).Prepend(v) : [v];
// Resource id by field name via reflection; an unknown or missing name (w[1] is "" when absent)
// throws, which the input loop prints as an error.
int Id(string name) => (int)typeof(Resource.Id).GetField(name).GetValue(null);
// The reverse lookup: the first Resource.Id field holding this value.
string Name(int id) => typeof(Resource.Id).GetFields().First(f => (int)f.GetValue(null) == id).Name;
// Case order matters: RadioButton precedes its base TextView, and AdView precedes ViewGroup. Null
// marks a plain group, which Print leaves out while still listing its children; a ListView gives
// one line per adapter row, joining the visible texts of a freshly built row view.
string Show(View v) => v switch
{
    ListView l => string.Concat(Enumerable.Range(0, l.Adapter.Count).Select(i => "\n    " + string.Join(" | ", Visible(l.Adapter.GetView(i, null, l)).OfType<TextView>().Select(t => t.Text)))),
    NavigationView n => string.Join(", ", Enumerable.Range(0, n.Menu.Size()).Select(i => n.Menu.GetItem(i).Title)),
    RadioButton r => (r.Checked ? "(x) " : "( ) ") + r.Text,
    TextView t => t.Text,
    WebView w => $"[{w.BackgroundColor}] {w.Html}",
    AdView a => string.Join(", ", a.Children.OfType<AdView>().Select(b => $"banner {b.AdUnitId}, loaded: {b.IsLoaded}")),
    ViewGroup => null,
    _ => ""
};
void Print()
{
    var a = Activity.Top;
    Console.WriteLine($"== {a.GetType().Name}: {a.Title}");
    // The activity's content comes first, then each open dialog in the order it was added; only
    // views with an id are named.
    foreach (var root in a.Dialogs.Prepend(a.Content).OfType<View>())
        foreach (var v in Visible(root).Where(v => v.Id != 0 && Show(v) != null))
            Console.WriteLine($"  {(root == a.Content ? "" : "dialog ")}{Name(v.Id)}: {Show(v)}");
    while (Application.Messages.TryDequeue(out var m)) Console.WriteLine("  message: " + m);
}

var launcher = typeof(Resource).Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Application.Context.StartActivity(new Intent(Application.Context, launcher));
// Waits up to 5 seconds for the splash, a NoHistory activity, to hand over to the next screen;
// after a timeout it prints whatever is on top.
SpinWait.SpinUntil(() => Activity.Top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory != true, 5000); // the splash
Print();
for (string line; (line = Console.ReadLine()) != null; Print())
{
    Console.WriteLine("> " + line);
    var a = Activity.Top;
    // The trailing "" gives one-word commands such as back a w[1]; a blank line leaves w[0] empty
    // and matches no case.
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
    try
    {
        switch (w[0])
        {
            case "tap": a.Screen.FindViewById<View>(Id(w[1])).PerformClick(); break;
            case "item": a.Screen.FindViewById<ListView>(Id(w[1])).PerformItemClick(null, int.Parse(w[2]), 0); break;
            case "nav":
                a.FindViewById<DrawerLayout>(Resource.Id.drawer_layout).OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
                var nav = a.FindViewById<NavigationView>(Resource.Id.nav_view);
                nav.Listener.OnNavigationItemSelected(nav.Menu.GetItem(int.Parse(w[1])));
                break;
            case "menu": a.OnOptionsItemSelected(a.OptionsMenu.FindItem(Id(w[1]))); break;
            case "back": a.OnBackPressed(); break;
        }
    }
    catch (Exception e) { Console.WriteLine("error: " + e.Message); }
}
