/*
 * Runs the splash step against a Serveur stub. With a snapshot whose Config version is 3, the
 * first online launch ends with that Config stored locally, keeps hideSlide, sends one synchro and
 * registers the device under the Parametres uid; a second launch at the same version sends no
 * further synchro.
 */
using System.Linq;
using Android.App;
using AppsAllinSmart.Db;
using AppsAllinSmart.Models;
using SQLite;
using Webservice;
using Xunit;

public class SplashTests : DeviceTest
{
    [Fact]
    public void NewSnapshotIsDownloadedAndSwappedKeepingTheParametres()
    {
        var snapshot = Home("snapshot.db3");
        using (var db = new SQLiteConnection(snapshot))
        {
            db.CreateTable<Config>();
            db.Insert(new Config { config_cle = 1, bddSchemaVersion = 3, langue = "nl" });
        }
        // Listening on DBSqlite.WsBaseAddress is what lets the app reach this server.
        var server = new Serveur(snapshot, DBSqlite.WsBaseAddress);

        Launch(true);
        Assert.Contains("start MainActivity", Device.Journal);
        var parametres = Local().Find<Parametres>(0);
        Assert.True(parametres.hideSlide);
        Assert.Equal(3, Local().Find<Config>(1).bddSchemaVersion);
        Assert.Single(server.Synchros);
        Assert.Equal(parametres.uid, server.Devices.Keys.Single());

        // Same version: registration only.
        Launch(true);
        Assert.Single(server.Synchros);
        Assert.Contains("start MainActivity", Device.Journal);
        Assert.Equal(parametres.uid, Local().Find<Parametres>(0).uid);
    }

    [Fact]
    public void WithoutNetworkOrServerTheDatabaseIsKept()
    {
        Launch(false);
        Assert.StartsWith("dialog Geen verbinding | Er is geen internetverbinding: de gegevens", Device.Journal[3]);
        Device.Dialog.Press();
        Assert.Equal("MainActivity", Device.Top.GetType().Name);

        // Version 5 and language fr mark this local Config, so reading fr after an online launch
        // with no server shows that the database was kept.
        Local().Insert(new Config { config_cle = 1, bddSchemaVersion = 5, langue = "fr" });
        Launch(true);
        Assert.Equal(new[] { "start StartActivity", "start SplashActivity", "finish SplashActivity", "start MainActivity" }, Device.Journal.Take(4));
        Assert.Equal("fr", Local().Find<Config>(1).langue);
    }
}
