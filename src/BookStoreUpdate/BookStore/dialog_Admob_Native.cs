/*
 * A dialog fragment that shows a given title with Yes and No buttons; either button raises
 * DialogClosed with "Yes" or "No" and then dismisses the dialog. The title comes in through the
 * constructor and is applied when the view is inflated.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using System;

namespace BookStoreUpdate
{
    public class DialogEventArgsAdd : EventArgs
    {
        public string btnResult { get; set; }

        public DialogEventArgsAdd(string btnResult)
        {
            this.btnResult = btnResult;
        }
    }

    public class dialog_Admob_Native : DialogFragment
    {
        string PopUpTitle;
        public event EventHandler<DialogEventArgsAdd> DialogClosed;

        public dialog_Admob_Native(string PopUpTitle)
        {
            this.PopUpTitle = PopUpTitle;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_admob_native, container, false);
            view.FindViewById<TextView>(Resource.Id.txtTitle).Text = PopUpTitle;
            view.FindViewById<Button>(Resource.Id.btnYes).Click += (c, e) =>
            {
                // The event is raised before Dismiss and needs at least one subscriber, since it
                // is invoked without a null check.
                DialogClosed(this, new DialogEventArgsAdd("Yes"));
                Dismiss();
            };
            view.FindViewById<Button>(Resource.Id.btnNo).Click += (c, e) =>
            {
                DialogClosed(this, new DialogEventArgsAdd("No"));
                Dismiss();
            };
            return view;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // The title feature must be requested before the dialog's content is set, which
            // base.OnActivityCreated does, so this call has to come first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            // Uses the AnimatedDialogStyle style resource for the dialog window's enter and exit
            // animations.
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.AnimatedDialogStyle;
        }
    }
}
