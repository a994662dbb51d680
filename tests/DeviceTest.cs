/*
 * Resets the shared, static simulated device before each xunit test: HOME moves to a fresh temp
 * folder, so Home and Local reach a new AAiS.db3, and the web service address gets a free loopback
 * port. Because this state is process-wide, the assembly attribute runs tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.App;
using AppsAllinSmart.Db;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs on a new device with a new home folder, and no server unless it starts one.
public abstract class DeviceTest
{
    protected static readonly System.Reflection.Assembly App = typeof(Android_nl.Resource).Assembly;

    protected DeviceTest()
    {
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        Device.Online = true;
        Device.Activities.Clear();
        Device.Journal.Clear();
        DBSqlite.WsBaseAddress = FreeUrl();
    }

    protected static string FreeUrl()
    {
        // Port 0 makes the OS pick a free port; stopping the listener frees it for a Serveur
        // started later.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return $"http://localhost:{port}/";
    }

    protected static string Home(string file) => Path.Combine(Environment.GetEnvironmentVariable("HOME"), file);

    protected static SQLiteConnection Local() => new SQLiteConnection(Home("AAiS.db3"));

    protected void Launch(bool online)
    {
        Device.Online = online;
        Device.Journal.Clear();
        Device.Launch(App);
    }

    protected static void Run(SQLiteConnection db, string script)
    {
        foreach (var statement in script.Split(";\n").Where(s => s.Trim() != ""))
            db.Execute(statement);
    }
}
