/*
 * Checks the start-up route and the Parametres row. A first online launch goes through the
 * slideshow and stores hideSlide, so the next online launch reaches SplashActivity second; an
 * offline launch skips the splash and shows the Dutch no-network dialog. The second test opens the
 * database twice through DBSqlite.CreateInstance and checks that there is one row and that its
 * non-empty uid stays the same.
 */
using System.Linq;
using Android.App;
using AppsAllinSmart.Db;
using AppsAllinSmart.Models;
using SQLite;
using Xunit;

public class LaunchTests : DeviceTest
{
    [Fact]
    public void SlideshowOnceThenSplashOrMainWithTheNoNetworkDialog()
    {
        Launch(true);
        Assert.Equal(new[] { "start StartActivity", "start SlideshowActivity", "start SplashActivity", "finish SplashActivity", "start MainActivity" },
            Device.Journal.Take(5));
        Assert.Equal("MainActivity", Device.Top.GetType().Name);
        Assert.True(Local().Find<Parametres>(0).hideSlide);

        Launch(true);
        Assert.Equal("start SplashActivity", Device.Journal[1]);

        // The whole journal is compared: the dialog is logged after MainActivity starts and before
        // StartActivity finishes.
        Launch(false);
        Assert.Equal(new[] { "start StartActivity", "start MainActivity", "dialog Geen verbinding | Er is geen internetverbinding. De gegevens op dit toestel worden getoond. | [OK]", "finish StartActivity" },
            Device.Journal);
    }

    [Fact]
    public void ParametresRowIsMadeOnceWithAUidThatStays()
    {
        var db = DBSqlite.CreateInstance(new SQLiteConnection(Home("AAiS.db3"), true), Home("AAiS.db3"), false);
        var uid = db.GetParametres(0).parametres.uid;
        Assert.NotEmpty(uid);
        Assert.Equal(uid, db.GetParametres(0).parametres.uid);
        db.CloseInstance(true, true, true);

        db = DBSqlite.CreateInstance(new SQLiteConnection(Home("AAiS.db3"), true), Home("AAiS.db3"), false);
        Assert.Equal(uid, db.GetParametres(0).parametres.uid);
        Assert.Equal(1, Local().Table<Parametres>().Count());
    }
}
