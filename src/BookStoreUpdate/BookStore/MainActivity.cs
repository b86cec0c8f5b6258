/*
 * Runs the main screen: it reads categories from the dbcategory.json asset, fills the navigation
 * drawer with them plus Bookmarks and Recent Reading entries, and shows a FragSubCategory for the
 * chosen entry. Menu item IDs equal list indexes, which is how a selection maps back to its data.
 */
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using BookStoreUpdate.FragmentsLib;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace BookStoreUpdate
{
    [Activity(Label = "BookStore", Theme = "@style/AppTheme.NoActionBar")]
    public class MainActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        List<Category> lstCategory;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            lstCategory = JsonConvert.DeserializeObject<List<Category>>(new StreamReader(Assets.Open("dbcategory.json")).ReadToEnd());
            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            // Each category's index is both its item ID and its order, so ID i selects
            // lstCategory[i].
            for (int i = 0; i < lstCategory.Count; i++)
            {
                navigationView.Menu.Add(0, i, i, lstCategory[i].Name);
            }
            // The two extra entries take the IDs just after the categories: with 5 categories,
            // Bookmarks is 5 and Recent Reading is 6.
            navigationView.Menu.Add(0, lstCategory.Count, lstCategory.Count, "Bookmarks");
            navigationView.Menu.Add(0, lstCategory.Count + 1, lstCategory.Count + 1, "Recent Reading");
            navigationView.SetNavigationItemSelectedListener(this);
            // The first category is shown at start, so the asset must hold at least one category.
            ShowCategory(lstCategory[0]);
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // IDs below Count pick a category; Count wraps Common.GetFovourites in an unnamed
            // Category, and any higher ID wraps Common.GetRecentReading.
            ShowCategory(id < lstCategory.Count ? lstCategory[id]
                : new Category { SubCategory = id == lstCategory.Count ? Common.GetFovourites() : Common.GetRecentReading() });
            FindViewById<DrawerLayout>(Resource.Id.drawer_layout).CloseDrawer(Android.Support.V4.View.GravityCompat.Start);
            return true;
        }

        void ShowCategory(Category aCategory)
        {
            // Replace swaps out any fragment already in the container instead of stacking, and
            // nothing is added to the back stack.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.container, new FragSubCategory(aCategory)).Commit();
        }
    }
}
