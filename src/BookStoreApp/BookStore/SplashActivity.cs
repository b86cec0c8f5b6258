/*
 * Shows a portrait splash screen at app launch, then opens MainActivity after a two-second delay
 * that runs off the UI thread. NoHistory keeps this activity out of the back stack, so pressing
 * back from MainActivity does not return here.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using System.Threading.Tasks;

namespace BookStoreUpdate
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        public override void OnCreate(Bundle savedInstanceState, Android.OS.PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
        }

        //Launches the startup task
        protected override void OnResume()
        {
            base.OnResume();
            // The task only starts SimulateStartup; because that method is async void, the task
            // completes at its first await, and nothing waits for the delay itself.
            Task startupWork = new Task(() => { SimulateStartup(); });
            startupWork.Start();
        }

        //Simulates background work that happens behind the splash screen
        async void SimulateStartup()
        {
            await Task.Delay(2000);
            StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }

}
