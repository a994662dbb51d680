/*
 * Launcher entry point that prepares shared state and routes the user to the first real screen. It
 * opens the SQLite database at the local AAiS.db3 path and initialises the web service and the
 * translations, with nl as fallback. It creates empty filter lists where they are missing and
 * resets the rebuild flags. It then forces profile 0, saves it and builds the AppInfos attached to
 * the database. Depending on the hideSlide parameter and connectivity it starts SlideshowActivity,
 * SplashActivity or MainActivity, and it always finishes itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AppsAllinSmart.Db;
using I18NPortable;
using Android.Net;
using System.Collections.Generic;
using System;

using AppsAllinSmart.Models;
using AppsAllinSmart.Db.Responses;
using AppsAllinSmart.ModelsWebservices;
using SQLite;

using Android_nl.Helpers;

namespace Android_nl.Activities
{
    /// <summary>
    /// A translucent theme with NoHistory: this activity only routes and is not kept in the back
    /// stack.
    /// </summary>
    [Activity(MainLauncher = true, Label = "@string/app_name", Theme = "@android:style/Theme.Translucent.NoTitleBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class StartActivity : Activity
    {
        private DBSqlite db = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            string path = FileAccessHelper.GetLocalFilePath("AAiS.db3");
            // SplashActivity and StoreActivity later call DBSqlite.GetInstance rather than
            // creating a database themselves.
            db = DBSqlite.CreateInstance(new SQLiteConnection(path, true), path, false);

            // Init Webservice.
            db.WsInit(true);

            // Init languages.
            I18N.Current.Init(this.GetType().Assembly);
            // The second call sets nl as the fallback locale and initialises again with it.
            I18N.Current.SetFallbackLocale("nl").Init(this.GetType().Assembly);

            // Filters creation.
            if (Android_nl.Models.Globals.OfferUniverseKeys == null)
                Android_nl.Models.Globals.OfferUniverseKeys = new List<int>();

            // Each list is created only when null, so keys already held in these static globals
            // survive a restart of this activity within the same process.
            if (Android_nl.Models.Globals.StoreUniverseKeys == null)
                Android_nl.Models.Globals.StoreUniverseKeys = new List<int>();

            if (Android_nl.Models.Globals.OfferCategoryKeys == null)
                Android_nl.Models.Globals.OfferCategoryKeys = new List<int>();

            if (Android_nl.Models.Globals.StoreCategoryKeys == null)
                Android_nl.Models.Globals.StoreCategoryKeys = new List<int>();

            Android_nl.Models.Globals.RebuildOffers = Android_nl.Models.Globals.FilterFlags.Aucun;
            Android_nl.Models.Globals.RebuildStores = Android_nl.Models.Globals.FilterFlags.Aucun;

            var parameters = db.GetParametres(0).parametres;

            int idNetwork = 0;
            // The profile is always reset to index 0 and saved, so the domain key comes from the
            // first entry of listProfils.
            parameters.idProfil = idNetwork;
            db.SetParametres(parameters);
            db.domaineCle = Android_nl.Models.Globals.listProfils[idNetwork].domainKey;

            // Device registration.
            string pushToken = "";  // Obsolete, from old Android to launch the first synchro.

            // Marketing.
            AppInfos appInfosCurrent = new AppInfos
            {
                os = "Android",
                osVersion = Android.OS.Build.VERSION.Release,
                appli = "ZendeVia.nl",
                appliVersion = PackageManager.GetPackageInfo(PackageName, 0).VersionName,
                appliBuild = "1.0.0",
                misc = pushToken,
                uid = parameters.uid,
                language = "nl"
            };

            // SplashActivity compares the language set here with the stored config to decide
            // whether to refresh the database.
            db.appInfos = appInfosCurrent;

            // Profile setup.
            db.domaineCle = Android_nl.Models.Globals.listProfils[db.GetParametres(0).parametres.idProfil.Value].domainKey;

            // With hideSlide set, the slideshow is skipped. Online, the flow goes through the
            // splash refresh; offline, it opens MainActivity and shows a notice.
            if (db.GetParametres(0).parametres.hideSlide)
            {
                // Check for network is connected.
                NetworkInfo networkInf = (GetSystemService(ConnectivityService) as ConnectivityManager).ActiveNetworkInfo;
                if (networkInf != null && networkInf.IsConnected)
                {
                    this.StartActivity(new Intent(this, typeof(SplashActivity)));
                }
                else
                {
                    this.StartActivity(new Intent(this, typeof(MainActivity)));

                    // No network connected, display a dialog.
                    AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.Dialog);
                    alert.SetTitle(I18N.Current["StartNoNetwork.Title"]);
                    alert.SetMessage(I18N.Current["StartNoNetwork.Text"]);
                    alert.SetPositiveButton(I18N.Current["StartNoNetwork.Button"],
                        delegate
                        {
                            return;
                        }
                    );
                    alert.Show();
                }
            }
            else
                this.StartActivity(new Intent(this, typeof(SlideshowActivity)));

            Finish();
        }
    }
}
