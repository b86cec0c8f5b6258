using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BookStoreUpdate;
using BookStoreUpdate.FragmentsLib;
using Newtonsoft.Json;
using Xunit;
using static BookStoreUpdate.Resource;

public class AppTests
{
    public AppTests()
    {
        foreach (var key in new[] { "FovouritesBooks", "RecentReading", "Settings" }) Common.SetData(key, null);
        Common.lastAdShownTime = DateTime.Now;
        Application.Messages.Clear();
    }

    static Activity Start(Type type, SubCategory book = null)
    {
        // The book travels as JSON under the reader's extra key; with no book the extra holds the
        // JSON text "null".
        Application.Context.StartActivity(new Intent(Application.Context, type).PutExtra(HtmlReaderActivity.aSubCategoryCons, JsonConvert.SerializeObject(book)));
        return Activity.Top;
    }
    static T Find<T>(int id) where T : View => Activity.Top.Screen.FindViewById<T>(id);
    static void Tap(int id) => Find<View>(id).PerformClick();
    static void Menu(int id) => Activity.Top.OnOptionsItemSelected(Activity.Top.OptionsMenu.FindItem(id));
    static IMenu Drawer => Find<NavigationView>(Id.nav_view).Menu;
    static void Nav(int entry) => Find<NavigationView>(Id.nav_view).Listener.OnNavigationItemSelected(Drawer.GetItem(entry));
    /// <summary>
    /// Null when the list's adapter is not a ListViewSubCategoryAdapter, so an equality check
    /// against expected names then fails.
    /// </summary>
    static IEnumerable<string> Books => Find<ListView>(Id.listView1).Adapter is ListViewSubCategoryAdapter a ? Enumerable.Range(0, a.Count).Select(i => a[i].Name) : null;
    /// <summary>
    /// Each call starts a new MainActivity on top, picks the drawer entry, then clicks the row,
    /// passing the row as both position and id.
    /// </summary>
    static void Open(int entry, int row) { Start(typeof(MainActivity)); Nav(entry); Find<ListView>(Id.listView1).PerformItemClick(null, row, row); }
    static string Page => Find<WebView>(Id.email).Html;
    /// <summary>
    /// A chapter counts as shown when its title is directly followed by "&lt;h3/&gt;" in the page.
    /// </summary>
    static void Showing(string chapter) => Assert.Contains(chapter + "<h3/>", Page);
    static bool Shown(string message) => Application.Messages.Contains(message);

    [Fact]
    public void Launch_SplashStartsMainActivity()
    {
        var splash = Start(typeof(SplashActivity));
        // The splash hands over asynchronously, so the test spins for up to 5 seconds until it is
        // finishing and MainActivity is on top.
        Assert.True(SpinWait.SpinUntil(() => splash.IsFinishing && Activity.Top is MainActivity, 5000));
    }

    [Fact]
    public void Browse_DrawerListsCategoriesAndTheirBooksByName()
    {
        Start(typeof(MainActivity));
        Assert.Equal(["Novels", "Tales", "Bookmarks", "Recent Reading"], Enumerable.Range(0, Drawer.Size()).Select(i => Drawer.GetItem(i).Title));
        Assert.Equal(["Emma", "Pride and Prejudice"], Books);
        Nav(1);
        Assert.Equal(["Aesop's Fables", "The Happy Prince"], Books);
        // The second fragment gets only the Arguments produced by the first one's data
        // constructor, so OnCreate must rebuild the list from those arguments alone.
        var restored = new FragSubCategory { Arguments = new FragSubCategory(new() { SubCategory = [new() { Name = "Emma" }] }).Arguments };
        restored.OnCreate(null);
        Assert.Equal("Emma", restored.GetAdapter()[0].Name);
    }

    [Fact]
    public void OpenBook_RowStartsReaderWithThatBook()
    {
        Open(1, 1);
        Assert.IsType<HtmlReaderActivity>(Activity.Top);
        Assert.Equal("The Happy Prince", Activity.Top.Title);
    }

    [Fact]
    public void Reading_OpensTheFirstChapter()
    {
        Open(0, 0);
        Showing("Chapter I");
        Assert.Contains("Emma Woodhouse", Page);
    }

    [Fact]
    public void ChapterNavigation_DrawerNextPreviousAndBothEnds()
    {
        Open(0, 0);
        Tap(Id.btnPrvName);
        // At the first chapter Previous only queues this message; Nav(1) then jumps straight to
        // the second chapter through the reader's drawer.
        Assert.True(Shown("This is the First Chapter"));
        Nav(1);
        Showing("Chapter II");
        Tap(Id.btnNextName);
        Showing("Chapter III");
        Tap(Id.btnNextName);
        Assert.True(Shown("This is the Last Chapter"));
        Tap(Id.btnPrvName);
        Showing("Chapter II");
    }

    [Fact]
    public void Bookmarks_AddRemoveAndReopenAtTheChapter()
    {
        Open(0, 0);
        Tap(Id.btnNextName);
        Tap(Id.fab);
        Assert.True(Shown("Bookmark added Chapter II"));
        // Adding a bookmark hides fab; removing it through fab_Active empties the favourites and
        // hides fab_Active. The bookmark is then added again at chapter II so that the Bookmarks
        // entry (drawer index 2) reopens Emma at that chapter.
        Assert.Equal(ViewStates.Gone, Find<View>(Id.fab).Visibility);
        Tap(Id.fab_Active);
        Assert.Empty(Common.GetFovourites());
        Assert.Equal(ViewStates.Gone, Find<View>(Id.fab_Active).Visibility);
        Tap(Id.fab);
        Activity.Top.Finish();
        Open(2, 0);
        Assert.Equal("Emma", Activity.Top.Title);
        Showing("Chapter II");
    }

    [Fact]
    public void RecentReading_OneEntryABookAtMostTen()
    {
        // Seeds ten entries, x0 to x9, so the list starts full; moving to the next chapter of book
        // "2" must keep the count at ten, drop x0, and store "202" as that book's chapter in a
        // single entry.
        Common.SetData("RecentReading", JsonConvert.SerializeObject(Enumerable.Range(0, 10).Select(i => new SubCategory { SubCategoryId = "x" + i, fileName = "2020" + i })));
        Open(0, 0);
        Tap(Id.btnNextName);
        var recent = Common.GetRecentReading();
        Assert.Equal(10, recent.Count);
        Assert.DoesNotContain(recent, r => r.SubCategoryId == "x0");
        Assert.Equal("202", Assert.Single(recent, r => r.SubCategoryId == "2").DefaultChapterId);
    }

    [Fact]
    public void Settings_YesSavesAndAppliesNoKeeps()
    {
        Open(0, 0);
        Menu(Id.action_settings);
        // With no saved settings the dialog starts on Light and Normal.
        Assert.True(Find<RadioButton>(Id.rdLight).Checked && Find<RadioButton>(Id.rdNormal).Checked);
        Tap(Id.rdDark);
        Tap(Id.rdLarge);
        Tap(Id.btnYes);
        // After Yes, Dark and Large give white 25px text on a black page; the later No must leave
        // that style in place, discarding the unsaved Light choice.
        Styled();
        Menu(Id.action_settings);
        Assert.True(Find<RadioButton>(Id.rdDark).Checked && Find<RadioButton>(Id.rdLarge).Checked);
        Tap(Id.rdLight);
        Tap(Id.btnNo);
        Styled();
    }

    static void Styled()
    {
        Assert.Contains("color:white !important; font-size:25px", Page);
        Assert.Equal("#000000", Find<WebView>(Id.email).BackgroundColor.ToString());
    }

    [Fact]
    public void StopReading_BackClosesDrawerThenAsks()
    {
        var reader = Start(typeof(HtmlReaderActivity), new SubCategory { SubCategoryId = "1" });
        var drawer = Find<DrawerLayout>(Id.drawer_layout);
        // The first back only closes the open drawer and shows no dialog; the second asks to stop,
        // and No keeps the reader on top, while the menu's stop item followed by Yes finishes it.
        drawer.OpenDrawer(GravityCompat.Start);
        reader.OnBackPressed();
        Assert.False(drawer.IsDrawerOpen(GravityCompat.Start));
        Assert.Empty(reader.Dialogs);
        reader.OnBackPressed();
        Assert.Equal("Sure to Stop Reading...?", Find<TextView>(Id.txtTitle).Text);
        Tap(Id.btnNo);
        Assert.Same(reader, Activity.Top);
        Menu(Id.action_stop_reading);
        Tap(Id.btnYes);
        Assert.True(reader.IsFinishing);
    }

    [Fact]
    public void Ads_CountdownEndsInInterstitialAndANewOne()
    {
        Common.lastAdShownTime = default;
        Open(0, 0);
        Assert.True(Find<ViewGroup>(Id.adView1).Children.OfType<Android.Gms.Ads.AdView>().Single().IsLoaded);
        Application.Messages.Clear();
        Tap(Id.btnNextName);
        Assert.True(Shown("Relax a bit, Interestial loading 00:03"));
        Assert.True(SpinWait.SpinUntil(() => Shown("Interstitial loaded"), 6000));
        Assert.True(DateTime.Now - Common.lastAdShownTime < TimeSpan.FromSeconds(5));
        Tap(Id.btnNextName);
        Assert.Equal(["Relax a bit, Interestial loading 00:03", "Interstitial shown", "Interstitial loaded"], Application.Messages);
    }

    [Fact]
    public void Ads_ApplicableOnlyAfterTheInterval()
    {
        // With the 5-minute interval: shown 4 minutes ago gives false, and 5 minutes and 1 second
        // ago gives true.
        Common.lastAdShownTime = DateTime.Now.AddMinutes(1 - Common.AddIntervalMinutes);
        Assert.False(Common.applicableforshowingadd());
        Common.lastAdShownTime = DateTime.Now.AddMinutes(-Common.AddIntervalMinutes).AddSeconds(-1);
        Assert.True(Common.applicableforshowingadd());
    }
}
