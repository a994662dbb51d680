/*
 * Drives StoreActivity for societe 1 on a device launched offline, with its local database filled
 * from store.sql. Open starts the store from the top activity with a Prev extra and returns the
 * new top activity. The tests check the details WebView, the pager, the read count and the menu
 * titles. They also check what tapping menu items logs or passes in intent extras, and how the
 * CirclePageIndicator draws after the pager moves.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Webkit;
using Android.Widget;
using Android_nl;
using Android_nl.Helpers;
using AppsAllinSmart.Models;
using AppsAllinSmart.ModelsExternes;
using Xunit;

public class StoreTests : DeviceTest
{
    public StoreTests()
    {
        // Offline, so no server is contacted; store.sql then runs on the same AAiS.db3 that the
        // app reads.
        Launch(false);
        Run(Local(), File.ReadAllText("store.sql"));
    }

    static Activity Open(string prev)
    {
        var intent = new Intent(Device.Top, typeof(Android_nl.Activities.StoreActivity));
        intent.PutExtra("SocieteAllinSmartCle", 1);
        intent.PutExtra("Prev", prev);
        Device.Top.StartActivity(intent);
        return Device.Top;
    }

    // The item's title when it is shown, else null.
    static string Item(Activity store, int id)
    {
        // Single throws unless exactly one item has the id, so each id must be inflated once.
        var item = store.Menu.Items.Single(i => i.ItemId == id);
        return item.Visible ? item.Title : null;
    }

    [Fact]
    public void StoreShowsItsDataAndMenuAndOpensItsOffers()
    {
        Open("Main");
        Device.Tap(Android.Resource.Id.Home);
        // Home goes back by Prev: Main starts MainActivity at Position 2, and Store restarts
        // StoreActivity with the same extras; the store finishes in both cases.
        Assert.Equal(new[] { "start MainActivity Position=2", "finish StoreActivity" }, Device.Journal.TakeLast(2));
        Open("Store");
        Device.Tap(Android.Resource.Id.Home);
        Assert.Equal(new[] { "start StoreActivity SocieteAllinSmartCle=1 Prev=Store", "finish StoreActivity" }, Device.Journal.TakeLast(2));

        var store = Open("Store");
        Assert.StartsWith("<style>", store.FindViewById<WebView>(Resource.Id.storeDetailsWebView).Data);
        Assert.EndsWith("</style><h3>De Winkel</h3><p>Open van 9 tot 18 uur.</p>", store.FindViewById<WebView>(Resource.Id.storeDetailsWebView).Data);
        Assert.Equal(2, store.FindViewById<ViewPager>(Resource.Id.slider_pager).Adapter.Count);
        // 3 matches the three Open calls made so far in this test.
        Assert.Equal(3, Local().Find<SocieteAllinsmartStats>(1).nbLectures);
        Assert.Equal("Kaart", Item(store, Resource.Id.menu_localization));
        Assert.Equal("Bekijk de aanbiedingen", Item(store, Resource.Id.menu_see_offer));
        Assert.Equal("Bel 020 123 4567", Item(store, Resource.Id.menu_call_tel));
        Assert.Null(Item(store, Resource.Id.menu_call_mob));
        Assert.Equal("E-mail", Item(store, Resource.Id.menu_email));

        Device.Tap(Resource.Id.menu_email);
        Assert.Equal("intent android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL=info@dewinkel.nl", Device.Journal.Last());
        Device.Tap(Resource.Id.menu_see_offer);
        // With several offers, tapping see_offer passes them as JSON under Offres, which is read
        // back here with DataContractJsonSerializer.
        var json = Device.Top.Intent.Extras.GetString("Offres");
        var offers = (List<OfferViewModel>)new DataContractJsonSerializer(typeof(List<OfferViewModel>)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json)));
        Assert.Equal(new[] { "Bezorging", "Korting" }, offers.Select(o => o.Title));
        Assert.Equal(new[] { Resource.Drawable.iconMini_Partenaire, Resource.Drawable.iconMini_Avantages }, offers.Select(o => o.Picto));
    }

    [Fact]
    public void OneOfferAnotherMobileNoEmailNoPicture()
    {
        // Leaves one offer and no Media, sets a mobile number and empties the email; with a single
        // offer, see_offer opens OfferActivity directly.
        Run(Local(), "delete from ArticleAllinsmart where type = 1;\ndelete from Media;\nupdate Coord set mobile = '06 1234 5678', email = ''");
        var store = Open("Main");
        Assert.Null(Item(store, Resource.Id.menu_localization));
        Assert.Equal("Bekijk de aanbieding", Item(store, Resource.Id.menu_see_offer));
        Assert.Equal("Bel 06 1234 5678", Item(store, Resource.Id.menu_call_mob));
        Assert.Null(Item(store, Resource.Id.menu_email));
        var pager = store.FindViewById<ViewPager>(Resource.Id.slider_pager);
        Assert.Equal(1, pager.Adapter.Count);
        Assert.Null(((ImageView)pager.Children.Single()).Bitmap);

        Device.Tap(Resource.Id.menu_see_offer);
        Assert.Equal("start OfferActivity ArticleAllinSmartCle=2 Prev=Store", Device.Journal.Last());
    }

    /// <summary>
    /// Records only the OnPageSelected positions, so the test can see what the indicator passes on.
    /// </summary>
    class Listener : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        public List<int> Selected = new List<int>();
        public void OnPageScrollStateChanged(int state) { }
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
        public void OnPageSelected(int position) => Selected.Add(position);
    }

    [Fact]
    public void IndicatorFollowsThePagerAndForwardsItsChanges()
    {
        var store = Open("Main");
        var pager = store.FindViewById<ViewPager>(Resource.Id.slider_pager);
        var indicator = store.FindViewById<CirclePageIndicator>(Resource.Id.indicator);
        var listener = new Listener();
        indicator.SetOnPageChangeListener(listener);

        // Moving from page 0 to page 1 makes the stub pager notify its listeners once, and the
        // indicator passes this on, so Selected ends as [1].
        pager.CurrentItem = 1;
        var canvas = new Canvas();
        indicator.Draw(canvas);
        // Five circles for two pages: each page gets a fill and then a stroke at its centre, 12
        // and 48, which are 36 apart; the current page 1 then gets one more fill at 48 in
        // #FFE95312.
        Assert.Equal(new[] { 12f, 12f, 48f, 48f, 48f }, canvas.Circles.Select(c => c.X));
        Assert.Equal(new[] { Paint.Style.Fill, Paint.Style.Stroke, Paint.Style.Fill, Paint.Style.Stroke, Paint.Style.Fill }, canvas.Circles.Select(c => c.Style));
        Assert.Equal("#FFE95312", canvas.Circles.Last().Color.ToString());
        Assert.Equal(new[] { 1 }, listener.Selected);
    }
}
