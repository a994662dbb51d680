using Android.App;

namespace Android_nl.Activities
{
    // A store on the map; its content is not in this part of the app.
    [Activity(Label = "@string/app_name", Theme = "@style/MyTheme.Base", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MapActivity : Activity
    {
    }
}
