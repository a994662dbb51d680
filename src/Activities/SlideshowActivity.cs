using Android.App;
using Android.Content;
using Android.OS;
using AppsAllinSmart.Db;
using AppsAllinSmart.Models;

namespace Android_nl.Activities
{
    // Shown once: hideSlide set means the slideshow was already seen. The slides are not in this
    // part of the app.
    [Activity(Label = "@string/app_name", Theme = "@style/Theme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class SlideshowActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            DBSqlite db = DBSqlite.GetInstance();
            Parametres parametres = db.GetParametres(0).parametres;
            parametres.hideSlide = true;
            db.SetParametres(parametres);

            this.StartActivity(new Intent(this, typeof(SplashActivity)));
            Finish();
        }
    }
}
