/*
 * Lets the reader choose a colour theme and a font size for the chapter text and returns the
 * choice through the DialogClosed event. OnCreateView loads the saved settings, or defaults, and
 * checks the matching radio buttons. Either button then raises DialogClosed with a SettingsResult
 * and dismisses the dialog. The dialog itself saves nothing; the caller stores the result and
 * applies it. DialogEventArgs carries the result to the handler.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;
using static Android.Views.View;

namespace BookStoreUpdate
{
    /// <summary>
    /// The reader inserts these values directly into HTML and CSS: a colour as a hex code such as
    /// #000000 or a name such as white, and a size such as 20px.
    /// </summary>
    public class SettingsResult
    {

        public String BackgroundColor { get; set; }
        public String FontColor { get; set; }
        public String FontSize { get; set; }

    }

    /// <summary>
    /// Event data for DialogClosed, carrying the settings to apply.
    /// </summary>
    public class DialogEventArgs : EventArgs
    {
        private SettingsResult mbtnResult;
        public SettingsResult btnResult
        {
            get
            {
                return mbtnResult;
            }
            set
            {
                mbtnResult = value;
            }
        }

        public DialogEventArgs(SettingsResult btnResult)
        {
            this.btnResult = btnResult;
        }
    }

    public class SettingsDialog : DialogFragment
    {
        string PopUpTitle;
        public event EventHandler<DialogEventArgs> DialogClosed;
        SettingsResult aSettingsResult = new SettingsResult();

        TextView txtTitle;
        Button btnYes, btnNo;
        public SettingsDialog(string PopUpTitle)
        {
            this.PopUpTitle = PopUpTitle;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_settings, container, false);
            txtTitle = view.FindViewById<TextView>(Resource.Id.txtTitle);

            txtTitle.Text = PopUpTitle;

            var rdLight = view.FindViewById<RadioButton>(Resource.Id.rdLight);
            var rdDark = view.FindViewById<RadioButton>(Resource.Id.rdDark);

            var rdBack = view.FindViewById<RadioButton>(Resource.Id.rdDefault);
            var rdSmall = view.FindViewById<RadioButton>(Resource.Id.rdSmall);
            var rdNormal = view.FindViewById<RadioButton>(Resource.Id.rdNormal);
            var rdLarge = view.FindViewById<RadioButton>(Resource.Id.rdLarge);


            // With nothing saved, the defaults are a white background, black text and 20px, which
            // checks Light and Normal.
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
                    FontSize = "20px"
                };
            }


            // Any saved background other than white or black checks the third option. #D5D798 is
            // the value the Yes handler writes for that option.
            if (aSettingsResult.BackgroundColor == "#FFFFFF")
            {
                rdLight.Checked = true;
            }
            else if (aSettingsResult.BackgroundColor == "#000000")
            {
                rdDark.Checked = true;
            }
            else
            {
                rdBack.Checked = true;
            }


            // Any size other than 15px or 20px checks Large, so both 25px and unrecognised values
            // land there.
            if (aSettingsResult.FontSize == "15px")
            {
                rdSmall.Checked = true;
            }
            else if (aSettingsResult.FontSize == "20px")
            {
                rdNormal.Checked = true;
            }
            else
            {
                rdLarge.Checked = true;
            }

            btnYes = view.FindViewById<Button>(Resource.Id.btnYes);
            btnNo = view.FindViewById<Button>(Resource.Id.btnNo);
            // Yes rebuilds the result from the checked buttons. Each theme sets both the
            // background and the font colour; for example, Dark gives #000000 with white text.
            // Small, Normal and Large map to 15px, 20px and 25px. The loaded object is changed in
            // place before the event is raised.
            btnYes.Click += (c, e) =>
            {

                if (rdLight.Checked)
                {
                    aSettingsResult.BackgroundColor = "#FFFFFF";
                    aSettingsResult.FontColor = "black";
                }
                else if (rdDark.Checked)
                {
                    aSettingsResult.BackgroundColor = "#000000";
                    aSettingsResult.FontColor = "white";
                }
                else
                {
                    aSettingsResult.BackgroundColor = "#D5D798";
                    aSettingsResult.FontColor = "black";
                }

                if (rdSmall.Checked)
                {
                    aSettingsResult.FontSize = "15px";
                }
                else if (rdNormal.Checked)
                {
                    aSettingsResult.FontSize = "20px";
                }
                else
                {
                    aSettingsResult.FontSize = "25px";
                }

                // DialogClosed is invoked without a null check, so a handler must be attached
                // before a button is pressed. The reader attaches one right after calling Show.
                DialogClosed(this, new DialogEventArgs(aSettingsResult));
                Dismiss();
            };
            btnNo.Click += (c, e) =>
            {
                // No returns the settings exactly as loaded, so the caller saves the same values
                // again and reloads the chapter.
                DialogClosed(this, new DialogEventArgs(aSettingsResult));
                Dismiss();
            };


            return view;
        }
        /// <summary>
        /// RequestFeature has to run before the dialog's content view is set, which happens in
        /// base.OnActivityCreated. That is why it comes first, and the animation style is applied
        /// afterward.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.AnimatedDialogStyle;
        }
    }
}
