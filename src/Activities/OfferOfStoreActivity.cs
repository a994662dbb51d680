using Android.App;

namespace Android_nl.Activities
{
    // The offers of a store, given as JSON; its content is not in this part of the app.
    [Activity(Label = "@string/app_name", Theme = "@style/MyTheme.Base", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OfferOfStoreActivity : Activity
    {
    }
}
