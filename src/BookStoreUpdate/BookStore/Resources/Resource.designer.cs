// Made from the R.java that aapt generates from Resources/ and Properties/AndroidManifest.xml, as Xamarin.Android does.
namespace BookStoreUpdate
{
    public partial class Resource
    {
        public partial class Animation
        {
            public const int
                side_in_right = 0x7f040000,
                side_out_left = 0x7f040001;
        }
        public partial class Drawable
        {
            public const int
                ic_menu_book = 0x7f020000;
        }
        public partial class Id
        {
            public const int
                action_settings = 0x7f080017,
                action_stop_reading = 0x7f080018,
                adView1 = 0x7f080008,
                btnNextName = 0x7f080007,
                btnNo = 0x7f08000d,
                btnPrvName = 0x7f080004,
                btnYes = 0x7f08000c,
                container = 0x7f08000a,
                drawer_layout = 0x7f080000,
                email = 0x7f080003,
                fab = 0x7f080005,
                fab_Active = 0x7f080006,
                listView1 = 0x7f080014,
                nav_view = 0x7f080009,
                progressBar = 0x7f080002,
                rdDark = 0x7f08000f,
                rdDefault = 0x7f080010,
                rdLarge = 0x7f080013,
                rdLight = 0x7f08000e,
                rdNormal = 0x7f080012,
                rdSmall = 0x7f080011,
                toolbar = 0x7f080001,
                txtAuthor = 0x7f080016,
                txtName = 0x7f080015,
                txtTitle = 0x7f08000b;
        }
        public partial class Layout
        {
            public const int
                activity_html_reader = 0x7f030000,
                activity_main = 0x7f030001,
                dialog_admob_native = 0x7f030002,
                dialog_settings = 0x7f030003,
                fragment_html_sub_category = 0x7f030004,
                list_item_sub_category = 0x7f030005;
        }
        public partial class Menu
        {
            public const int
                menu_reader = 0x7f070000;
        }
        public partial class String
        {
            public const int
                adUnitIdBanner = 0x7f050003,
                adUnitIdInterestal = 0x7f050004,
                app_name = 0x7f050000,
                navigation_drawer_close = 0x7f050002,
                navigation_drawer_open = 0x7f050001;
        }
        public partial class Style
        {
            public const int
                AnimatedDialogStyle = 0x7f060002,
                AppTheme_NoActionBar = 0x7f060001,
                MyTheme_Splash = 0x7f060000;
        }
    }
}
