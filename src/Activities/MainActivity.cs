using Android.App;

namespace Android_nl.Activities
{
    // The main screen and its tabs; their content is not in this part of the app.
    [Activity(Label = "@string/app_name", Theme = "@style/MyTheme.Base", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
    }
}
