/*
 * Displays one book chapter at a time as HTML in a WebView. The screen has a drawer listing the
 * chapters, next and previous buttons, bookmark buttons, reading settings, and banner and
 * interstitial ads. OnCreate reads the chosen subcategory from the intent, loads the book's
 * chapters from a JSON asset, fills the drawer, and shows either the default chapter or the first
 * one. Every chapter change goes through GetHtmlBook and then LoadWebViewWithBook, which also
 * refresh the bookmark buttons and record the book as recently read. Bookmarks, recent reading and
 * settings are kept as JSON strings through Common's data methods.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using static Android.Views.View;

namespace BookStoreUpdate
{
    [Activity(Label = "Reader", MainLauncher = false, Theme = "@style/AppTheme.NoActionBar")]
    public class HtmlReaderActivity : AppCompatActivity, Android.Support.Design.Widget.NavigationView.IOnNavigationItemSelectedListener
    {
        AdView _bannerad;
        InterstitialAd FinalAd;
        adlistener intlistener;
        /// <summary>
        /// Working copies of the saved bookmark and recent-reading lists, loaded in OnCreate. Each
        /// change edits a copy and writes the whole list back to storage.
        /// </summary>
        List<SubCategory> lstExFovouritesBooks = new List<SubCategory>();
        List<SubCategory> lstExRecentReading = new List<SubCategory>();
        string AuthorName = "";
        string SubName = string.Empty;
        Books aBooks = new Books();
        /// <summary>
        /// Static, so every instance of this activity in the process shares it; OnCreate sets it
        /// from the intent.
        /// </summary>
        static string BookId = string.Empty;
        /// <summary>
        /// The id of the chapter being shown. Ids are strings, and the navigation code converts
        /// them to integers to order them.
        /// </summary>
        string SelectedChapterId = "";
        /// <summary>
        /// Set by GetHtmlBook. Used in the bookmark messages and in the saved bookmark and
        /// recent-reading entries.
        /// </summary>
        string ChapterTitle = "";

        /// <summary>
        /// Static so that HelloWebViewClient, which has no reference to the activity, can update
        /// the bar.
        /// </summary>
        public static ProgressBar progressbar;

        public const string aSubCategoryCons = "";
        WebView web_view;
        FloatingActionButton fabadd_favourite, fabremove_favourite;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_html_reader);
            // Permits every operation on this thread, including disk and network access, from here
            // on.
            StrictMode.ThreadPolicy policy = new StrictMode.ThreadPolicy.Builder().PermitAll().Build();
            StrictMode.SetThreadPolicy(policy);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            Android.Support.V4.Widget.DrawerLayout drawer = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            ActionBarDrawerToggle toggle = new ActionBarDrawerToggle(this, drawer, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawer.AddDrawerListener(toggle);
            toggle.SyncState();

            // FragSubCategory stores the SubCategory JSON under this same key.
            var subCategory = JsonConvert.DeserializeObject<SubCategory>(Intent.GetStringExtra(aSubCategoryCons));
            SubName = subCategory.Name;
            this.Title = subCategory.Name;
            BookId = subCategory.SubCategoryId;
            // The book has to be loaded here, because the drawer menu and the choice of first
            // chapter below both read aBooks.lstChapters.
            aBooks = GetBook(BookId);
            AuthorName = subCategory.Author;


            Android.Support.Design.Widget.NavigationView navigationView = FindViewById<Android.Support.Design.Widget.NavigationView>(Resource.Id.nav_view);

            // Each menu item uses the numeric chapter id as both its item id and its order, so
            // OnNavigationItemSelected can turn a clicked item back into a chapter id. The order
            // argument sorts the menu numerically. Convert.ToInt32 throws if an id is not numeric.
            foreach (Chapters x in aBooks.lstChapters.OrderBy(x => x.ChapterId).ToList())
            {
                navigationView.Menu.Add(0, Convert.ToInt32(x.ChapterId), Convert.ToInt32(x.ChapterId), x.ChapterTitle).SetIcon(Resource.Drawable.ic_menu_book);
            }

            navigationView.SetNavigationItemSelectedListener(this);

            lstExFovouritesBooks = Common.GetFovourites();
            lstExRecentReading = Common.GetRecentReading();

            if (string.IsNullOrEmpty(subCategory.DefaultChapterId))
            {
                // With no default chapter given, the chapter whose id comes first in string order
                // is shown.
                SelectedChapterId = aBooks.lstChapters.OrderBy(x => x.ChapterId).FirstOrDefault().ChapterId;
            }
            else
            {
                SelectedChapterId = subCategory.DefaultChapterId;
            }


            progressbar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            web_view = FindViewById<WebView>(Resource.Id.email);
            web_view.Settings.JavaScriptEnabled = true;
            fabadd_favourite = FindViewById<FloatingActionButton>(Resource.Id.fab);


            // Saves the current book and chapter as a bookmark, then swaps which of the two
            // buttons is visible.
            fabadd_favourite.Click += (c, e) =>
            {
                try
                {
                    SetFovourites();
                    BookmarkButtonVisibilities();
                    Snackbar.Make(fabadd_favourite.RootView, "Bookmark added " + ChapterTitle, Snackbar.LengthLong).Show();
                }
                catch (Exception ee)
                {
                    Snackbar.Make(fabadd_favourite.RootView, ee.Message, Snackbar.LengthLong).Show();

                }
            };

            fabremove_favourite = FindViewById<FloatingActionButton>(Resource.Id.fab_Active);
            // Removes the bookmark for the current book and chapter, then shows the add button
            // again.
            fabremove_favourite.Click += (c, e) =>
            {
                try
                {
                    RemoveFovourites();
                    BookmarkButtonVisibilities();
                    Snackbar.Make(fabadd_favourite.RootView, "Bookmark Removed " + ChapterTitle, Snackbar.LengthLong).Show();
                }
                catch (Exception ee)
                {
                    Snackbar.Make(fabadd_favourite.RootView, ee.Message, Snackbar.LengthLong).Show();
                }
            };


            // Shows the first chapter. This also sets ChapterTitle and records the book in recent
            // reading.
            LoadWebViewWithBook(GetHtmlBook(SelectedChapterId));


            Android.Widget.Button btnNextChap = FindViewById<Android.Widget.Button>(Resource.Id.btnNextName);
            Android.Widget.Button btnPrvCHap = FindViewById<Android.Widget.Button>(Resource.Id.btnPrvName);


            btnNextChap.Click += (c, e) =>
            {
                try
                {
                    // The last chapter is the one with the highest numeric id. With ids 1, 2 and
                    // 10 it is 10, and pressing next there shows a message instead of moving.
                    if (aBooks.lstChapters.OrderByDescending(x => Convert.ToInt32(x.ChapterId)).FirstOrDefault().ChapterId == SelectedChapterId)
                    {
                        Snackbar.Make(btnNextChap.RootView, "This is the Last Chapter", Snackbar.LengthLong).Show();
                    }
                    else
                    {
                        // The next chapter is the smallest numeric id above the current one, so
                        // gaps in the numbering are skipped. With ids 1, 2 and 10, next from 2
                        // goes to 10. DisplayAdd may then show an interstitial.
                        SelectedChapterId = aBooks.lstChapters.Where(x => Convert.ToInt32(x.ChapterId) > Convert.ToInt32(SelectedChapterId)).OrderBy(x => Convert.ToInt32(x.ChapterId)).FirstOrDefault().ChapterId;
                        LoadWebViewWithBook(GetHtmlBook(SelectedChapterId));
                        DisplayAdd();
                    }
                }
                catch (Exception ex)
                {
                    Snackbar.Make(btnNextChap.RootView, ex.Message, Snackbar.LengthLong).Show();
                }
            };

            btnPrvCHap.Click += (c, e) =>
            {
                try
                {
                    // The first chapter is the one with the lowest numeric id. Pressing previous
                    // there only shows a message.
                    if (aBooks.lstChapters.OrderBy(x => Convert.ToInt32(x.ChapterId)).FirstOrDefault().ChapterId == SelectedChapterId)
                    {
                        Snackbar.Make(btnPrvCHap.RootView, "This is the First Chapter", Snackbar.LengthLong).Show();
                    }
                    else
                    {
                        // The previous chapter is the largest numeric id below the current one.
                        // With ids 1, 2 and 10, previous from 10 goes to 2.
                        SelectedChapterId = aBooks.lstChapters.Where(x => Convert.ToInt32(x.ChapterId) < Convert.ToInt32(SelectedChapterId)).OrderByDescending(x => Convert.ToInt32(x.ChapterId)).FirstOrDefault().ChapterId;
                        LoadWebViewWithBook(GetHtmlBook(SelectedChapterId));
                        DisplayAdd();
                    }
                }
                catch (Exception ex)
                {
                    Snackbar.Make(btnPrvCHap.RootView, ex.Message, Snackbar.LengthLong).Show();
                }
            };

            // Only a message: the chapter text still loads offline because it comes from a local
            // asset.
            if (Common.isOnline() == false)
            {
                Snackbar.Make(btnPrvCHap.RootView, "Turn on your Internet to see Images inside book", Snackbar.LengthLong).Show();
            }

            // Starts loading an interstitial now, so one may be ready the first time a chapter
            // change calls DisplayAdd.
            this.InitialiseAdd();

            // The banner is built in code and added as a child of the AdView from the layout,
            // which serves as its container.
            _bannerad = AdWrapper.ConstructStandardBanner(this, AdSize.Banner, Resources.GetString(Resource.String.adUnitIdBanner));
            AdWrapper.CustomBuild(_bannerad);
            var _viewTopAd = FindViewById<AdView>(Resource.Id.adView1);
            _viewTopAd.AddView(_bannerad);

        }


        /// <summary>
        /// Builds and loads a new interstitial unless the current one is already loaded. After an
        /// ad closes, the listener loads a fresh one. After a failed load, it clears FinalAd and
        /// tries again at once, so loading repeats until one succeeds.
        /// </summary>
        void InitialiseAdd()
        {
            if (FinalAd == null || (FinalAd != null && !FinalAd.IsLoaded))
            {
                FinalAd = AdWrapper.ConstructFullPageAdd(this, Resources.GetString(Resource.String.adUnitIdInterestal));
                intlistener = new adlistener();
                intlistener.AdClosed += () =>
                {
                    this.InitialiseAdd();
                };
                intlistener.AdFailedToLoad += () =>
                {
                    FinalAd = null;
                    this.InitialiseAdd();
                };
                FinalAd.AdListener = intlistener;
                AdWrapper.CustomBuild(FinalAd);
            }
        }
        /// <summary>
        /// Shows an interstitial only when Common.applicableforshowingadd allows it and an ad has
        /// loaded. A dialog that cannot be cancelled by touching outside counts down first.
        /// </summary>
        void DisplayAdd()
        {
            if (Common.applicableforshowingadd() && FinalAd.IsLoaded)
            {
                Android.App.AlertDialog dlgAlert = new Android.App.AlertDialog.Builder(this).Create();
                dlgAlert.SetCanceledOnTouchOutside(false);
                dlgAlert.SetTitle("Relax a bit, Interestial loading");
                dlgAlert.SetMessage("00:03");
                dlgAlert.Show();
                // System.Timers.Timer raises Elapsed on a pool thread, so each tick moves its work
                // to the UI thread with RunOnUiThread. The dialog reads 00:03, then 00:02, 00:01
                // and 00:00, about one second apart.
                Timer _timer = new Timer();
                int _countSeconds = 3;
                _timer.Interval = 1000;
                _timer.Enabled = true;
                _timer.Elapsed += delegate (object c, ElapsedEventArgs e)
                {
                    RunOnUiThread(() =>
                    {
                        dlgAlert.SetMessage("00:0" + (--_countSeconds).ToString());
                        // On the tick that reaches zero, the timer stops, the dialog closes, the
                        // show time is stored for Common's spacing check, and the ad appears.
                        if (_countSeconds <= 0)
                        {
                            _timer.Stop();
                            dlgAlert.Dismiss();
                            Common.lastAdShownTime = DateTime.Now;
                            FinalAd.Show();
                        }
                    });
                };
            }
        }

        /// <summary>
        /// A chapter counts as bookmarked when some entry has this book id and this chapter id. In
        /// that case only the remove button is shown; otherwise only the add button is shown.
        /// </summary>
        void BookmarkButtonVisibilities()
        {
            if (lstExFovouritesBooks.Where(x => x.SubCategoryId == BookId && x.DefaultChapterId == SelectedChapterId).ToList().Count == 0)
            {
                fabremove_favourite.Hide();
                fabadd_favourite.Show();
            }
            else
            {
                fabremove_favourite.Show();
                fabadd_favourite.Hide();

            }

        }

        /// <summary>
        /// Every chapter display passes through here. It sets the background colour from the saved
        /// settings, loads the HTML with no base URL, and then refreshes the bookmark buttons and
        /// recent reading for SelectedChapterId.
        /// </summary>
        private void LoadWebViewWithBook(string htmlContent)
        {
            web_view.SetBackgroundColor(Android.Graphics.Color.ParseColor(GetSetingsBackgroundColor()));
            web_view.LoadDataWithBaseURL(null, htmlContent, "text/html", "UTF-8", null);
            web_view.SetWebViewClient(new HelloWebViewClient());
            BookmarkButtonVisibilities();
            SetRecentReading();
        }
        /// <summary>
        /// Copies the WebView's load progress into the static progress bar and resets the bar to 0
        /// when a page finishes.
        /// </summary>
        public class HelloWebViewClient : WebViewClient
        {
            [System.Obsolete("This method has become obsolete, please override ShouldOverrideUrlLoading instead.", true)]
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                view.LoadUrl(url);
                return true;
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                HtmlReaderActivity.progressbar.Progress = view.Progress;
            }

            public override void OnLoadResource(WebView view, string url)
            {
                HtmlReaderActivity.progressbar.Progress = view.Progress;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                HtmlReaderActivity.progressbar.Progress = 0;
            }

        }

        /// <summary>
        /// Each book is stored in its own asset, named dbbook_ plus the id plus .json, which holds
        /// a list of books. The entry whose SubCategoryId matches is returned, or null if none
        /// matches. A missing asset makes Assets.Open throw.
        /// </summary>
        Books GetBook(string aBookId)
        {
            StreamReader reader = new StreamReader(this.Assets.Open("dbbook_" + aBookId + ".json"));
            var json = reader.ReadToEnd();

            return JsonConvert.DeserializeObject<List<Books>>(json).Where(x => x.SubCategoryId == aBookId).FirstOrDefault();
        }

        /// <summary>
        /// Finds the chapter by exact string id, stores its title in ChapterTitle, and wraps the
        /// title and body inside the styled div from GetSettings. The last closing div closes that
        /// styled div. An id that is not in the book makes FirstOrDefault return null, and reading
        /// its property then throws.
        /// </summary>
        string GetHtmlBook(string ChapterId)
        {
            ChapterTitle = aBooks.lstChapters.Where(x => x.ChapterId == ChapterId).FirstOrDefault().ChapterTitle;

            return GetSettings() + "<div><h3>" + ChapterTitle + "<h3/><hr /></div>"
                + aBooks.lstChapters.Where(x => x.ChapterId == ChapterId).FirstOrDefault().Body + "<hr/><br/><br/><br/><br/></div>";

        }

        void SetRecentReading()
        {
            // Entries for other books are sorted newest first by fileName and cut to nine.
            // fileName holds a yyyyMMddHHmmss timestamp, so string order matches time order.
            // Adding the current book makes at most ten entries, and reopening a book replaces its
            // old entry instead of adding a second one.
            lstExRecentReading = lstExRecentReading.Where(x => (x.SubCategoryId != BookId)).OrderByDescending(x => x.fileName).Take(9).ToList();
            lstExRecentReading.Add(new SubCategory()
            {
                SubCategoryId = BookId,
                Name = SubName,
                Author = AuthorName,
                DefaultChapterId = SelectedChapterId,
                ChapterTitle = ChapterTitle,
                fileName = DateTime.Now.ToString("yyyyMMddHHmmss")
            });
            Common.SetData("RecentReading", JsonConvert.SerializeObject(lstExRecentReading));
        }

        /// <summary>
        /// Returns the opening div of the chapter HTML, with the font colour and size from the
        /// saved settings, or fixed defaults when nothing has been saved.
        /// </summary>
        private string GetSettings()
        {
            var dataResult = Common.GetData("Settings");

            SettingsResult aSettingsResult;
            if (dataResult != null)
            {
                aSettingsResult = JsonConvert.DeserializeObject<SettingsResult>(dataResult);
            }
            else
            {
                aSettingsResult = new SettingsResult()
                {
                    BackgroundColor = "#FFFFFF",
                    FontColor = "black",
                    FontSize = "midium"
                };
            }

            return "<div style='color:" + aSettingsResult.FontColor + " !important; font-size:" + aSettingsResult.FontSize + " !important; width:100%;'>";
        }
        /// <summary>
        /// Reads the same saved settings to get the WebView background colour. With nothing saved,
        /// the colour is #FFFFFF.
        /// </summary>
        private string GetSetingsBackgroundColor()
        {
            var dataResult = Common.GetData("Settings");

            SettingsResult aSettingsResult;
            if (dataResult != null)
            {
                aSettingsResult = JsonConvert.DeserializeObject<SettingsResult>(dataResult);
            }
            else
            {
                aSettingsResult = new SettingsResult()
                {
                    BackgroundColor = "#FFFFFF",
                    FontColor = "black",
                    FontSize = "midium"
                };
            }

            return aSettingsResult.BackgroundColor;
        }
        /// <summary>
        /// Appends a bookmark for the current book and chapter and saves the whole list. It does
        /// not check for an existing entry, but the add button stays hidden while that chapter is
        /// bookmarked.
        /// </summary>
        void SetFovourites()
        {
            lstExFovouritesBooks.Add(new SubCategory()
            {
                SubCategoryId = BookId,
                Name = SubName,
                Author = AuthorName,
                DefaultChapterId = SelectedChapterId,
                ChapterTitle = ChapterTitle
            });
            Common.SetData("FovouritesBooks", JsonConvert.SerializeObject(lstExFovouritesBooks));
        }
        void RemoveFovourites()
        {
            // Keeps every entry that differs in either book or chapter, so every entry that
            // matches both is removed.
            lstExFovouritesBooks = lstExFovouritesBooks.Where(x => (x.SubCategoryId != BookId || x.DefaultChapterId != SelectedChapterId)).ToList();
            Common.SetData("FovouritesBooks", JsonConvert.SerializeObject(lstExFovouritesBooks));
        }



        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_reader, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Asks for confirmation in a dialog. The answer is handled in
                // StopReadingDialog_DialogClosed.
                case Resource.Id.action_stop_reading:
                    {
                        var transaction = SupportFragmentManager.BeginTransaction();
                        dialog_Admob_Native stopReadingDialog = new dialog_Admob_Native("Sure to Stop Reading...?");
                        stopReadingDialog.Show(transaction, "dialog fragment");
                        stopReadingDialog.DialogClosed += StopReadingDialog_DialogClosed;
                        return true;
                    }


                case Resource.Id.action_settings:
                    {
                        var transaction = SupportFragmentManager.BeginTransaction();
                        SettingsDialog settingsDialog = new SettingsDialog("Settings");
                        settingsDialog.Show(transaction, "dialog fragment");
                        settingsDialog.DialogClosed += SettingsDialog_DialogClosed;
                        return true;
                    }

                default:
                    return base.OnOptionsItemSelected(item);
            }

        }

        /// <summary>
        /// Saves the returned settings and reloads the current chapter, so the new colours and font
        /// size take effect. The settings dialog raises this event from both of its buttons.
        /// </summary>
        private void SettingsDialog_DialogClosed(object sender, DialogEventArgs e)
        {
            Common.SetData("Settings", JsonConvert.SerializeObject(e.btnResult));
            LoadWebViewWithBook(GetHtmlBook(SelectedChapterId));
        }


        public bool OnNavigationItemSelected(IMenuItem item)
        {
            // The item id was set from the chapter id in OnCreate, so its string form selects that
            // chapter again.
            SelectedChapterId = item.ItemId.ToString();

            LoadWebViewWithBook(GetHtmlBook(SelectedChapterId));

            var drawer = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            drawer.CloseDrawer(Android.Support.V4.View.GravityCompat.Start);

            return true;
        }

        /// <summary>
        /// Back closes the drawer first if it is open. Otherwise it asks for confirmation before
        /// leaving, the same as the stop-reading menu item.
        /// </summary>
        public override void OnBackPressed()
        {
            var drawer = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            if (drawer.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start))
            {
                drawer.CloseDrawer(Android.Support.V4.View.GravityCompat.Start);
            }
            else
            {
                var transaction = SupportFragmentManager.BeginTransaction();
                dialog_Admob_Native stopReadingDialog = new dialog_Admob_Native("Sure to Stop Reading...?");
                stopReadingDialog.Show(transaction, "dialog fragment");
                stopReadingDialog.DialogClosed += StopReadingDialog_DialogClosed;
            }


        }

        /// <summary>
        /// An answer of "No" keeps the reader open and may show an interstitial. Any other answer
        /// finishes the activity.
        /// </summary>
        private void StopReadingDialog_DialogClosed(object sender, DialogEventArgsAdd e)
        {
            if (e.btnResult == "No")
            {
                DisplayAdd();
            }
            else
            {
                Finish();
            }

        }

        protected override void OnPause()
        {
            // The null-conditional call skips pausing when the banner has not been built.
            _bannerad?.Pause();
            base.OnPause();
        }
        protected override void OnResume()
        {
            _bannerad?.Resume();
            base.OnResume();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }

}
