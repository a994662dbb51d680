/*
 * Shows a splash screen while a background task refreshes the local SQLite database, then hands
 * over to MainActivity. OnCreate first checks connectivity. With a network it starts
 * BackgroundSplashTask; without one it shows a dialog whose button opens MainActivity directly.
 * The task derives temporary and backup file names in OnPreExecute. DoInBackground then compares
 * the server snapshot with the stored config, and when the schema version or language differs it
 * downloads and synchronises a fresh database file, swaps it into place and reopens it with the
 * earlier profile state. It then reinitialises the web service and registers the device, and
 * OnPostExecute finishes the splash and starts MainActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Widget;
using Android.Views;
using Java.Lang;
using Android.Graphics;
using Android.Webkit;
using Android.Net;

using AppsAllinSmart.Db;
using AppsAllinSmart.Models;
using AppsAllinSmart.ModelsExternes;
using AppsAllinSmart.ModelsWebservices;
using I18NPortable;

using Android_nl.Adapters;
using Android_nl.Helpers;
using System.Net;

namespace Android_nl.Activities
{
    /// <summary>
    /// NoHistory keeps the splash out of the back stack, so pressing back from MainActivity does
    /// not return here.
    /// </summary>
    [Activity(MainLauncher = false, Label = "@string/app_name", Theme = "@style/Theme.Splash", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "Splash" layout resource
            SetContentView(Resource.Layout.Splash);

            TextView txt_version = FindViewById<TextView>(Resource.Id.splashVersion);
            // The label is built in two steps: the translated updating message, then a new line
            // with the version name prefixed by v.
            txt_version.Text = I18N.Current["Splash.UpdatingData"];

            // Get version number
            txt_version.Text = txt_version.Text + "\nv" + PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            // Check for network is connected.
            NetworkInfo networkInf = (GetSystemService(ConnectivityService) as ConnectivityManager).ActiveNetworkInfo;
            // ActiveNetworkInfo is null when no network is active, so it is checked before
            // IsConnected is read.
            if (networkInf != null && networkInf.IsConnected)
            {
                // Start the background task to refresh the databases.
                new BackgroundSplashTask(this).Execute();
            }
            else
            {
                // No network connected, display a dialog.
                AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.Dialog);
                alert.SetTitle(I18N.Current["SplashNoNetwork.Title"]);
                alert.SetMessage(I18N.Current["SplashNoNetwork.Text"]);
                // Offline, the only button opens MainActivity without refreshing any data and
                // closes the splash.
                alert.SetPositiveButton(I18N.Current["SplashNoNetwork.Button"],
                    delegate
                    {
                        this.StartActivity(new Intent(this, typeof(MainActivity)));
                        Finish();
                        return;
                    }
                );
                alert.Show();
            }
        }

        /// <summary>
        /// Runs the refresh off the UI thread and keeps a reference to the splash so OnPostExecute
        /// can start MainActivity and finish it.
        /// </summary>
        private class BackgroundSplashTask : AsyncTask
        {
            private SplashActivity splash;
            /// <summary>
            /// Holds the current database instance; DoInBackground closes it and replaces it when a
            /// new file is swapped in.
            /// </summary>
            DBSqlite db = null;
            string dbPath = null;
            string dbPathOld = null;
            string dbPathTmp = null;

            public BackgroundSplashTask(SplashActivity splash)
            {
                this.splash = splash;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                db = DBSqlite.GetInstance();
                dbPath = FileAccessHelper.GetLocalFilePath("AAiS.db3");
                // The last four characters are kept as the extension, so a path ending in AAiS.db3
                // gives AAiS_old.db3 here and AAiS_tmp.db3 on the next line.
                dbPathOld = dbPath.Substring(0, dbPath.Length - 4) + "_old" + dbPath.Substring(dbPath.Length - 4);
                dbPathTmp = dbPath.Substring(0, dbPath.Length - 4) + "_tmp" + dbPath.Substring(dbPath.Length - 4);
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                // Get the schema version downloaded from the parameter file (+ server version control).
                var snapshot = db.RC_GetSnapshot(db.domaineCle).Result;

                Config conf = db.GetConfig(1).config;

                // The app infos, profile key and parameters are captured from the current instance
                // before any swap, because they are reassigned to the instance that is reopened
                // afterwards.
                AppInfos appInfosCurrent = db.appInfos;

                int? tempKeyProfil = db.domaineCle;

                Parametres param = db.GetParametres(0).parametres;

                // The update runs only when a snapshot arrived and either the stored schema
                // version differs from it or the stored language differs from the app language.
                if (snapshot != null)
                {
                    // If the schema version has changed, update the database. Or if the language is different.
                    if ((conf.bddSchemaVersion != snapshot.version) || conf.langue != db.appInfos.language)
                    {
                        /**
                        * Update the schema of the database:
                        * Download the new version and do the synchro.
                        */
                        try
                        {
                            using (WebClient wc = new WebClient())
                            {
                                // Removes a leftover temporary file so the download starts with an
                                // empty target.
                                if (System.IO.File.Exists(dbPathTmp))
                                    System.IO.File.Delete(dbPathTmp);
                                wc.DownloadFile(snapshot.uri, dbPathTmp);
                            }

                            // Synchronises with the domain and connection keys of the profile
                            // selected by idProfil in the stored parameters; the flag and numeric
                            // arguments are passed as given.
                            var reponse = db.RC_Synchro(
                                Android_nl.Models.Globals.listProfils[db.GetParametres(0).parametres.idProfil.Value].domainKey,
                                Android_nl.Models.Globals.listProfils[db.GetParametres(0).parametres.idProfil.Value].connectionKey,
                                (DBSqlite.SynchroFlags)65536,
                                64,
                                32,
                                32,
                                128,
                                128,
                                128,
                                128,
                                true).Result;

                            // Close the current database if it is not.
                            db.CloseInstance(true, true, true);

                            // Create the new one with the new schema.
                            db = DBSqlite.CreateInstance(new SQLite.SQLiteConnection(dbPathTmp, true), dbPathTmp, false);

                            // Replace database file; an _old file left by an earlier interrupted run
                            // is overwritten.
                            if (System.IO.File.Exists(dbPath))
                                System.IO.File.Move(dbPath, dbPathOld, true);

                            // The current file has been moved to _old, so the downloaded file now
                            // takes the main name and the backup is deleted. If a step throws
                            // before the main name is filled, the catch block moves _old back.
                            if (System.IO.File.Exists(dbPathTmp))
                                System.IO.File.Move(dbPathTmp, dbPath);

                            if (System.IO.File.Exists(dbPathOld))
                                System.IO.File.Delete(dbPathOld);

                        }
                        catch (System.Exception)
                        {
                            // Error with the synchro and the download of the database, switch to the default language.
                            appInfosCurrent.language = "nl";
                            // Puts the previous database back if it was moved away but not replaced.
                            if (System.IO.File.Exists(dbPathOld) && !System.IO.File.Exists(dbPath))
                                System.IO.File.Move(dbPathOld, dbPath);
                        }


                        // Whether the update succeeded or failed, the file at the main path is
                        // reopened, so the app continues on either the new database or the
                        // restored old one. The profile key, parameters and app infos captured
                        // earlier are then reapplied to this new instance.
                        if (db != null)
                            db.CloseInstance(true, true, true);
                        db = DBSqlite.CreateInstance(new SQLite.SQLiteConnection(dbPath, true), dbPath, false);
                        db.domaineCle = tempKeyProfil;
                        db.SetParametres(param);
                        // After a failure this carries the nl language set in the catch block.
                        db.appInfos = appInfosCurrent;
                    }
                }

                // Runs whether or not an update happened, as does the device registration after
                // it, whose response is not read.
                db.WsInit(true);

                // Register device to server with uuid and notification key.
                var response1 = db.RC_RegisterDevice(false).Result;

                // Returned as a boxed Java object; OnPostExecute casts it back to int.
                return 1;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                // A negative result shows the abort dialog, whose button opens MainActivity and
                // closes the splash.
                if ((int)result < 0)
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(splash, Resource.Style.Dialog);
                    alert.SetTitle(I18N.Current["SplashAbortSync.Title"]);
                    alert.SetMessage(I18N.Current["SplashAbortSync.Text"]);
                    alert.SetPositiveButton(I18N.Current["SplashAbortSync.Button"],
                        delegate
                        {
                            splash.StartActivity(new Intent(splash, typeof(MainActivity)));
                            splash.Finish();
                            return;
                        }
                    );
                    alert.Show();

                    return;
                }

                Intent intent = new Intent(splash, typeof(MainActivity));
                splash.Finish();
                splash.StartActivity(intent);
            }

            /// <summary>
            /// Same navigation as the dialog delegates, written with the signature of a dialog
            /// click handler.
            /// </summary>
            private void GoToMain(object s, DialogClickEventArgs v) {
                splash.StartActivity(new Intent(splash, typeof(MainActivity)));
                splash.Finish();
            }
        }
    }
}
