/*
 * Binds a list of SubCategory items to list rows, showing each item's name and author in a row
 * inflated from list_item_sub_category.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace BookStoreUpdate
{
    public class ListViewSubCategoryAdapter : BaseAdapter<SubCategory>
    {
        Context context;
        /// <summary>
        /// The caller's list is kept by reference, so later changes to it show up after the adapter
        /// is refreshed.
        /// </summary>
        List<SubCategory> lstSubCategory;

        public ListViewSubCategoryAdapter(Context context, List<SubCategory> lstSubCategory)
        {
            this.context = context;
            this.lstSubCategory = lstSubCategory;
        }

        public override SubCategory this[int position] => lstSubCategory[position];
        public override int Count => lstSubCategory.Count;
        /// <summary>
        /// The row position doubles as its ID, so IDs shift if items are inserted or removed.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused when Android supplies one, and a new row is inflated only
            // otherwise; false leaves attaching to the parent list.
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.list_item_sub_category, parent, false);
            view.FindViewById<TextView>(Resource.Id.txtName).Text = lstSubCategory[position].Name;
            view.FindViewById<TextView>(Resource.Id.txtAuthor).Text = lstSubCategory[position].Author;
            return view;
        }
    }
}
