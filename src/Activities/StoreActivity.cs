/*
 * Shows the details of one company: an image slider, its HTML description, and a menu for its
 * offers, map location, phone numbers and email. OnCreate reads the display size, sets up the
 * toolbar and progress bar, gets the shared database and starts BackgroundStoreTask. The task runs
 * LoadData off the UI thread to fetch the company with its partner and advantage articles. On the
 * UI thread it then hides the progress bar and calls LoadViewModel, which builds the offer list,
 * slider and web view and invalidates the menu. OnPrepareOptionsMenu then shows or hides entries
 * from the loaded data, and OnOptionsItemSelected opens the matching screen or intent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Content.PM;
using Android.Webkit;
using Android.Net;
using Android.Graphics;

using Java.Lang;

using AppsAllinSmart.Models;
using AppsAllinSmart.ModelsWebservices;
using AppsAllinSmart.ModelsExternes;
using AppsAllinSmart.Db;
using AppsAllinSmart.Db.Responses;

using Android_nl.Helpers;

using I18NPortable;
using System.Runtime.Serialization.Json;

namespace Android_nl.Activities
{
    [Activity(Label = "@string/app_name", Theme = "@style/MyTheme.Base", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StoreActivity : AppCompatActivity
    {
        Android.Support.V7.Widget.Toolbar toolbar;

        /// <summary>
        /// Display size in pixels, refreshed on each OnCreate; the slider sizes itself from the
        /// width.
        /// </summary>
        static int screenHeight = 0;
        static int screenWidth = 0;

        ScrollView scrollView = null;

        // Variables.
        private static int uriNumber = 0;
        /// <summary>
        /// Stays null if GetInstance throws in OnCreate, where the exception is ignored.
        /// </summary>
        DBSqlite db = null;

        // Informations.
        public Android.Widget.ProgressBar progressBar = null;

        // DetailVariable from List Of Stores = from offer = from fragment of map
        private Bundle bundleIntent;

        /// <summary>
        /// Image URIs for the slider, rebuilt on each OnCreate; the static uriNumber counts its
        /// entries.
        /// </summary>
        private List<string> listUri;

        /// <summary>
        /// Stays null until LoadViewModel runs; while it is null, OnPrepareOptionsMenu hides the
        /// offers entry.
        /// </summary>
        private List<OfferViewModel> listOffers = null;

        private SocieteAllinsmartRMobileV1 societeAllinsmartRMobile;
        private List<AppsAllinSmart.Models.ArticleAllinsmartRMobileV1> listArticles;
        private AppsAllinSmart.Models.SocieteAllinsmart societeAllinsmart = null;
        private AppsAllinSmart.Models.Societe societe;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // uriNumber is static, so it must be reset here or the count from an earlier company
            // screen would carry over.
            uriNumber = 0;
            listUri = new List<string>();

            // Get display dimensions.
            Android.Graphics.Point size = new Android.Graphics.Point();
            WindowManager.DefaultDisplay.GetSize(size);
            screenHeight = size.Y;
            screenWidth = size.X;

            // Window features must be requested before SetContentView; Android throws if content
            // has already been added.
            Window.RequestFeature(WindowFeatures.IndeterminateProgress);

            // Create your application here
            SetContentView(Resource.Layout.StoreDetail);

            // Views
            toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            progressBar = FindViewById<Android.Widget.ProgressBar>(Resource.Id.offerDetailProgressBar);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.Title = I18N.Current["StoreDetail.Title"];

            scrollView = FindViewById<ScrollView>(Resource.Id.scroll_view);

            // Any exception from GetInstance is ignored, leaving db null.
            try
            {
                db = DBSqlite.GetInstance();
            }
            catch (System.Exception)
            { }

            // Recuperation des extras.
            // Must hold the "SocieteAllinSmartCle" int; "Prev" is read when going back.
            bundleIntent = this.Intent.Extras;

            // Async.
            new BackgroundStoreTask(this).Execute();
        }

        /// <summary>
        /// Runs on the background thread, so it only queries and stores results; views are touched
        /// later in LoadViewModel. It reads the SocieteAllinSmartCle extra and asks for articles of
        /// types SiteAutres and Avantages, sorted by company name and then by article title, both
        /// ascending.
        /// </summary>
        public void LoadData()
        {
            List<DBSqlite.TypeArticle> enums = new List<DBSqlite.TypeArticle>();
            enums.Add(DBSqlite.TypeArticle.SiteAutres);
            enums.Add(DBSqlite.TypeArticle.Avantages);

            GetSocieteAvecListeArticles_Response reponseSitesActivites = db.GetSocieteAvecListeArticles(bundleIntent.GetInt("SocieteAllinSmartCle"),
                                                 enums,
                                                 DBSqlite.SortFlags.SocieteNomUp | DBSqlite.SortFlags.ArticleTitreUp,
                                                 true);

            societeAllinsmartRMobile = reponseSitesActivites.societeAisRM;
            listArticles = reponseSitesActivites.lstArticlesAisRM;
        }

        // Chargement de la vue.
        public void LoadViewModel()
        {
            // Records one read in the company's statistics each time the view is loaded.
            db.Statistiques_IncNbLectures(societeAllinsmartRMobile.societeAllinsmartStats);

            societeAllinsmart = societeAllinsmartRMobile.societeAllinsmart;
            var geolocalisation = societeAllinsmartRMobile.geolocalisation;
            var listMedias = societeAllinsmartRMobile.media;
            var metier = societeAllinsmartRMobile.metier;
            societe = societeAllinsmartRMobile.societe;

            listOffers = new List<OfferViewModel>();
            // Articles without an articleAllinsmart record are skipped and do not appear among the
            // offers.
            foreach (ArticleAllinsmartRMobileV1 tempArticle in listArticles)
            {
                var articleAllinsmart = tempArticle.articleAllinsmart;
                if (articleAllinsmart != null)
                {
                    var categorieAllinSmart = tempArticle.categorieAllinSmart;
                    var mediasArticle = tempArticle.media;
                    var universAllinSmart = tempArticle.universAllinSmart;
                    var articleAllinsmartStats = tempArticle.articleAllinsmartStats;

                    OfferViewModel offre = new OfferViewModel();
                    offre.Id = articleAllinsmart.articleAllinsmart_cle;
                    // Only these two types get an icon; any other type leaves Picto at its
                    // default.
                    switch (articleAllinsmart.type)
                    {
                        case ((int)DBSqlite.TypeArticle.SiteAutres):
                            offre.Picto = Resource.Drawable.iconMini_Partenaire;
                            break;
                        case ((int)DBSqlite.TypeArticle.Avantages):
                            offre.Picto = Resource.Drawable.iconMini_Avantages;
                            break;
                    }
                    offre.Title = articleAllinsmart.titre;
                    offre.Summary = articleAllinsmart.resume;
                    // Store is the company's sign name, or empty when the company or its sign is
                    // missing.
                    if (societe != null)
                    {
                        if (string.IsNullOrEmpty(societe.enseigne))
                            offre.Store = string.Empty;
                        else
                            offre.Store = societe.enseigne;
                    }
                    else
                        offre.Store = string.Empty;

                    // Takes the first Image64 media of the article; without one, UriMedia is not
                    // set.
                    if (mediasArticle.Count > 0)
                    {
                        foreach (AppsAllinSmart.Models.Media media in mediasArticle)
                        {
                            if (media.type == (int)DBSqlite.TypeMedia.Image64)
                            {
                                offre.UriMedia = media.uri;
                                break;
                            }
                        }
                    }
                    // With no stats record, both flags default to false.
                    if (articleAllinsmartStats != null)
                    {
                        offre.bFavorite = articleAllinsmartStats.bFavori;
                        offre.bToRead = articleAllinsmartStats.bALire;
                    }
                    else
                    {
                        offre.bFavorite = false;
                        offre.bToRead = false;
                    }
                    listOffers.Add(offre);
                }
            }

            // The slider gets every Image64 media of the company, or one empty entry when the
            // company has no media at all.
            int numberOfMedias = listMedias.Count;
            if (numberOfMedias > 0)
            {
                for (int i = 0; i < numberOfMedias; i++)
                {
                    if (listMedias[i].type == (int)DBSqlite.TypeMedia.Image64)
                    {
                        listUri.Add(listMedias[i].uri);
                        uriNumber++;
                    }
                }
            }
            else
            {
                listUri.Add(string.Empty);
                uriNumber++;
            }

            // At least one picture.
            if (uriNumber == 0)
            {
                // Covers media present but none of type Image64. Example: three media, none of
                // them Image64, add nothing above, so this adds the single empty entry and the
                // slider always has at least one page.
                listUri.Add(string.Empty);
                uriNumber++;
            }

            ViewPager sliderPager = FindViewById<ViewPager>(Resource.Id.slider_pager);
            // The height is two thirds of the width; a screen 1080 px wide gives a slider of 1080
            // by 720 px.
            sliderPager.LayoutParameters = new FrameLayout.LayoutParams(screenWidth, (screenWidth * 2) / 3);
            var adapter = new Android_nl.Adapters.ImageSlideAdapter(this, listUri, screenWidth);
            sliderPager.Adapter = adapter;
            CirclePageIndicator indicator = FindViewById<CirclePageIndicator>(Resource.Id.indicator);
            indicator.SetViewPager(sliderPager);
            // Sizes are given in dp and scaled to pixels; with density 2 the dots have a radius of
            // 8 px and a 2 px stroke.
            float density = Resources.DisplayMetrics.Density;
            indicator.SetRadius(4 * density);
            // Colour resources are read as strings and parsed, so they must hold a form that
            // Color.ParseColor accepts, such as #RRGGBB.
            indicator.SetPageColor(Color.ParseColor(Resources.GetString(Resource.Color.colorGrey)));
            indicator.SetStrokeColor(Color.ParseColor(Resources.GetString(Resource.Color.colorBlack)));
            indicator.SetStrokeWidth(1 * density);
            indicator.SetFillColor(Color.ParseColor(Resources.GetString(Resource.Color.colorAccent)));

            // Webview.
            WebView webview = FindViewById<WebView>(Resource.Id.storeDetailsWebView);

            // The CSS is placed before the company's comment HTML so the description uses these
            // colours; the comment itself is inserted as it is.
            string header = "";
            header += "<style>";
            header += "hr { height: 1px; color: #A0C522; background-color: #A0C522; width: 100%; border: none; }";
            header += "h3 { color: #A0C522; text-align: center; margin: 0.5em 0 0.2em }";
            header += ".title { color: #E95312; margin: 0.5em 0 }";
            header += "#description { text-align: center; }";
            header += "p { color: #545454; margin: 0.5em 0 }";
            header += "a { color: #545454; }";
            header += "sup { font-size: 0.5em }";
            header += "</style>";
            header += societeAllinsmart.commentaire;

            webview.LoadData(header,
                 "text/html; charset=utf-8",
                "utf-8");

            // Rebuilds the menu now that listOffers, societe and listArticles are set, so
            // OnPrepareOptionsMenu works from the loaded data.
            this.SupportInvalidateOptionsMenu();
        }

        /// <summary>
        /// Pads header with trailing spaces until its width, measured at 14 dp-scaled text, reaches
        /// the widest translated weekday label; line breaks are removed from the labels before
        /// measuring. Example: a widest label of 60 px and a header of 40 px make spaces append one
        /// at a time until the header measures at least 60 px.
        /// </summary>
        private string FormatHeader(string header)
        {
            var paint = new Android.Graphics.Paint();
            paint.SetTypeface(Typeface.Default);
            var textSize = 14f;
            paint.TextSize = textSize * Resources.DisplayMetrics.Density;
            var widthLun = paint.MeasureText(I18N.Current["StoreDetail.Monday"].Replace("\r\n", ""));
            var widthMar = paint.MeasureText(I18N.Current["StoreDetail.Tuesday"].Replace("\r\n", ""));
            var widthMer = paint.MeasureText(I18N.Current["StoreDetail.Wednesday"].Replace("\r\n", ""));
            var widthJeu = paint.MeasureText(I18N.Current["StoreDetail.Thursday"].Replace("\r\n", ""));
            var widthVen = paint.MeasureText(I18N.Current["StoreDetail.Friday"].Replace("\r\n", ""));
            var widthSam = paint.MeasureText(I18N.Current["StoreDetail.Saturday"].Replace("\r\n", ""));
            var widthDim = paint.MeasureText(I18N.Current["StoreDetail.Sunday"].Replace("\r\n", ""));
            var maxWidthTableHeader = Max(widthDim, Max(widthSam, Max(widthVen, Max(widthJeu, Max(widthMer, Max(widthMar, widthLun))))));

            while (maxWidthTableHeader > paint.MeasureText(header))
            {
                header += " ";
            }
            return header;
        }

        /// <summary>
        /// Returns b when the values are equal.
        /// </summary>
        float Max(float a, float b)
        {
            if (a > b)
                return a;
            else
                return b;
        }

        /// <summary>
        /// Both call entries start with the same generic title; OnPrepareOptionsMenu replaces it
        /// with the number when one exists.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_menu_store, menu);
            menu.FindItem(Resource.Id.menu_localization).SetTitle(I18N.Current["Menu.Localization"]);
            menu.FindItem(Resource.Id.menu_see_offer).SetTitle(I18N.Current["Menu.SeeOffers"]);
            menu.FindItem(Resource.Id.menu_call_tel).SetTitle(I18N.Current["Menu.Call"]);
            menu.FindItem(Resource.Id.menu_call_mob).SetTitle(I18N.Current["Menu.Call"]);
            menu.FindItem(Resource.Id.menu_email).SetTitle(I18N.Current["Menu.Mail"]);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var menuLocalization = menu.FindItem(Resource.Id.menu_localization);
            var menuOffers = menu.FindItem(Resource.Id.menu_see_offer);
            var menuTelephone = menu.FindItem(Resource.Id.menu_call_tel);
            var menuMobile = menu.FindItem(Resource.Id.menu_call_mob);
            // The offers entry is hidden when no list is loaded or the list is empty. With exactly
            // one offer the title switches to the singular key; with more, the title set in
            // OnCreateOptionsMenu stays.
            var menuEmail = menu.FindItem(Resource.Id.menu_email);

            // Offers.
            if (listOffers == null)
                menuOffers.SetVisible(false);
            else if (listOffers.Count < 1)
                menuOffers.SetVisible(false);
            else if (listOffers.Count == 1)
                menuOffers.SetTitle(I18N.Current["StoreDetail.SeeOffer"]);

            // CONTACT.
            if (societe != null)
            {
                // Localization stays visible only if at least one article has a type other than 0
                // and 99; this check, like the contact checks below, runs only once the company is
                // loaded.
                bool hasLocalization = false;
                foreach (ArticleAllinsmartRMobileV1 article in listArticles)
                {
                    if (article.articleAllinsmart != null && article.articleAllinsmart.type != 99 && article.articleAllinsmart.type != 0)
                        hasLocalization = true;
                }
                if (!hasLocalization)
                    menuLocalization.SetVisible(false);

                // The phone entry is hidden when the number is blank; otherwise the number goes
                // into the translated title.
                if (string.IsNullOrWhiteSpace(societe.coord.tel))
                    menuTelephone.SetVisible(false);
                else
                    menuTelephone.SetTitle(I18N.Current.Translate("StoreDetail.Call", societe.coord.tel));

                // The mobile entry is also hidden when it equals the landline number, so the same
                // number is not offered twice.
                if (string.IsNullOrWhiteSpace(societe.coord.mobile))
                    menuMobile.SetVisible(false);
                else if (!string.IsNullOrWhiteSpace(societe.coord.tel) && societe.coord.tel.Equals(societe.coord.mobile))
                    menuMobile.SetVisible(false);
                else
                    menuMobile.SetTitle(I18N.Current.Translate("StoreDetail.Call", societe.coord.mobile));

                // Email has no number to show, so it is only hidden when the address is blank.
                if (string.IsNullOrWhiteSpace(societe.coord.email))
                    menuEmail.SetVisible(false);
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Empties the article list in place rather than replacing it.
        /// </summary>
        private void CleanLists()
        {
            if (listArticles != null)
                listArticles.Clear();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Up navigation clears the articles, may restore MainActivity, then closes this
                // screen.
                case Android.Resource.Id.Home:
                    // Clean the lists bound to the store activity.
                    CleanLists();

                    // Check the previous activity where store activity was launched.
                    if (!string.IsNullOrEmpty(bundleIntent.GetString("Prev")) && !bundleIntent.GetString("Prev").Equals("Store"))
                    {
                        // Restore MainActivity with its tab position.
                        Intent intent = new Intent(this, typeof(MainActivity));
                        // Asks MainActivity to restore position 2; ClearTop brings back an
                        // existing MainActivity by finishing the activities above it.
                        intent.PutExtra("Position", 2);
                        intent.SetFlags(ActivityFlags.ClearTop);
                        this.StartActivity(intent);
                    }

                    // Runs in every case, so with Prev empty or equal to Store the user just
                    // returns to the previous screen in the stack.
                    Finish();
                    break;

                case Resource.Id.menu_localization:
                    Intent mapIntent = new Intent(this, typeof(MapActivity));
                    // The map receives the company key and Type Store.
                    mapIntent.PutExtra("SocieteAllinSmartCle", societeAllinsmart.societeAllinsmart_cle);
                    mapIntent.PutExtra("Type", "Store");
                    this.StartActivity(mapIntent);
                    break;

                case Resource.Id.menu_see_offer:
                    // One offer opens its detail directly; several are sent as a list to
                    // OfferOfStoreActivity.
                    if (listOffers != null && listOffers.Count > 0)
                    {
                        Intent detailOfferIntent = null;
                        if (listOffers.Count == 1)
                        {
                            detailOfferIntent = new Intent(this, typeof(OfferActivity));
                            detailOfferIntent.PutExtra("ArticleAllinSmartCle", listOffers[0].Id);
                        }
                        else
                        {
                            detailOfferIntent = new Intent(this, typeof(OfferOfStoreActivity));

                            // Several offers are passed as JSON text: DataContractJsonSerializer
                            // writes the list to a memory stream, and its bytes become a string
                            // through Encoding.Default for the Offres extra.
                            DataContractJsonSerializer js = new DataContractJsonSerializer(typeof(List<OfferViewModel>));
                            using (var ms = new System.IO.MemoryStream())
                            {
                                js.WriteObject(ms, listOffers);
                                detailOfferIntent.PutExtra("Offres", System.Text.Encoding.Default.GetString(ms.ToArray()));
                            }
                        }
                        // Marks this screen as the origin in the Prev extra.
                        detailOfferIntent.PutExtra("Prev", "Store");

                        this.StartActivity(detailOfferIntent);
                    }
                    break;

                case (Resource.Id.menu_call_tel):
                    // ActionDial opens the dialer with the number filled in; it does not place the
                    // call.
                    this.StartActivity(new Intent(Android.Content.Intent.ActionDial, Android.Net.Uri.Parse("tel:" + societe.coord.tel)));
                    break;

                case (Resource.Id.menu_call_mob):
                    this.StartActivity(new Intent(Android.Content.Intent.ActionDial, Android.Net.Uri.Parse("tel:" + societe.coord.mobile)));
                    break;

                case (Resource.Id.menu_email):
                    Intent email = new Intent(Android.Content.Intent.ActionSend);
                    email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { societe.coord.email });
                    // The message/rfc822 type narrows the chooser to apps that handle email.
                    email.SetType("message/rfc822");
                    this.StartActivity(email);
                    break;

                default:
                    return base.OnOptionsItemSelected(item);
            }
            // Handled items also fall through to the base implementation.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Splits loading in two: the database query off the UI thread, then view building on it.
        /// </summary>
        private class BackgroundStoreTask : AsyncTask
        {
            private StoreActivity storeActivity;

            public BackgroundStoreTask(StoreActivity storeActivity)
            {
                this.storeActivity = storeActivity;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                // Load data on background.
                storeActivity.LoadData();

                // The result is null and OnPostExecute does not read it.
                return null;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                // Runs on the UI thread after LoadData has finished, so views can be updated here.
                base.OnPostExecute(result);

                // Stop animation (progress bar).
                storeActivity.progressBar.Visibility = ViewStates.Gone;

                // Set the view's data.
                storeActivity.LoadViewModel();
            }
        }
    }
}
