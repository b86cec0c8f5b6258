/*
 * Lists the subcategories of one category in name order and opens the HTML reader for the row that
 * is tapped. The constructor that takes a category sorts the list and stores the whole category as
 * JSON in the fragment's Arguments. OnCreate reads it back from there, so the fragment has the
 * same data when Android recreates it through the empty constructor. OnCreateView builds the list
 * from that category, and the click handler passes the chosen subcategory to the reader by its
 * position.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.Linq;

namespace BookStoreUpdate.FragmentsLib
{
    public class FragSubCategory : Android.Support.V4.App.Fragment
    {
        ListView myListView;
        View view;

        Category aCategory = new Category();
        public FragSubCategory()
        {

        }
        public FragSubCategory(Category aCategory)
        {
            this.aCategory = aCategory;
            // Sorting before serializing puts both the adapter rows and the stored list in name
            // order, so e.Position in the click handler picks the item that was shown.
            this.aCategory.SubCategory = this.aCategory.SubCategory.OrderBy(x => x.Name).ToList();
            Arguments = new Bundle();
            Arguments.PutString("Category", JsonConvert.SerializeObject(this.aCategory));
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When Arguments is null, as after the empty constructor, the empty Category from the
            // field initializer is kept.
            if (Arguments != null) aCategory = JsonConvert.DeserializeObject<Category>(Arguments.GetString("Category"));
        }

        public override View OnCreateView(LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_html_sub_category, container, false);
            StrictMode.ThreadPolicy policy = new StrictMode.ThreadPolicy.Builder().PermitAll().Build();
            StrictMode.SetThreadPolicy(policy);
            myListView = view.FindViewById<ListView>(Resource.Id.listView1);
            myListView.Adapter = GetAdapter();
            myListView.ItemClick += MyListView_ItemClick;
            return view;
        }
        void MyListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                Intent intent = new Intent(Activity, typeof(HtmlReaderActivity));
                // The reader reads this JSON back under the same extra key to learn which book to
                // open and which chapter to show by default.
                intent.PutExtra(HtmlReaderActivity.aSubCategoryCons, JsonConvert.SerializeObject(aCategory.SubCategory[e.Position]));
                StartActivity(intent);
                Activity.OverridePendingTransition(Resource.Animation.side_in_right, Resource.Animation.side_out_left);
            }
            catch (Java.IO.IOException ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
            }

        }

        public ListViewSubCategoryAdapter GetAdapter()
        {
            return new ListViewSubCategoryAdapter(Context, aCategory.SubCategory);
        }

    }
}
