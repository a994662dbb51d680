// Stand-in for Mono.Android (not the real API): context, intents, packages, resources, OS and network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        // An intent naming an activity starts it on the device; an action intent is printed.
        public void StartActivity(Intent intent)
        {
            // An intent without a component is printed, not resolved; Android would start a
            // matching activity or throw ActivityNotFoundException.
            if (intent.Component != null)
                Device.Start(intent);
            else
                Device.Print("intent " + string.Join(" ", new object[] { intent.Action, intent.Data, intent.Type }.Where(o => o != null)) + intent.Extras);
        }

        /// <summary>
        /// Gives a ConnectivityManager for any service name, unlike Android, which returns the
        /// service asked for.
        /// </summary>
        public object GetSystemService(string name) => new ConnectivityManager();
        public PackageManager PackageManager => new PackageManager();
        public string PackageName => (string)Device.Load("Properties", "AndroidManifest.xml").Attribute("package");
        public Resources Resources => new Resources(GetType().Assembly);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        public Intent(Context packageContext, System.Type type) => Component = type;
        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public System.Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; } = new Bundle();

        public void PutExtra(string name, object value) => Extras.Values[name] = value;
        public void SetFlags(ActivityFlags flags) => Flags = flags;
        public void SetType(string type) => Type = type;
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 67108864 }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo { VersionName = (string)Device.Load("Properties", "AndroidManifest.xml").Attribute(Device.Ns + "versionName") };
    }

    public class PackageInfo
    {
        public string VersionName;
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        readonly Assembly app;
        public Resources(Assembly app) => this.app = app;
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        // Any value resource by its id: strings, and colours as their "#RRGGBB" text.
        public string GetString(int id)
        {
            var name = Device.ResourceName(app, id);
            return Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "values"), "*.xml")
                .SelectMany(f => Device.Load(f).Elements()).First(e => (string)e.Attribute("name") == name).Value;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density = 3;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal Dictionary<string, object> Values = new Dictionary<string, object>();
        public int GetInt(string key) => Values.GetValueOrDefault(key) is int value ? value : 0;
        public string GetString(string key) => Values.GetValueOrDefault(key) as string;
        public override string ToString() => string.Concat(Values.Select(p => " " + p.Key + "=" + (p.Value is string[] a ? string.Join(",", a) : p.Value)));
    }

    // DoInBackground runs on a worker thread; OnPostExecute on the calling thread once it ends.
    public abstract class AsyncTask : Java.Lang.Object
    {
        protected virtual void OnPreExecute() { }
        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);
        protected virtual void OnPostExecute(Java.Lang.Object result) { }

        /// <summary>
        /// Blocks until DoInBackground ends and calls OnPostExecute before returning, unlike
        /// Android, where Execute returns at once and OnPostExecute runs later on the UI thread.
        /// </summary>
        public void Execute(params Java.Lang.Object[] @params)
        {
            OnPreExecute();
            Java.Lang.Object result = null;
            var worker = new Thread(() => result = DoInBackground(@params));
            worker.Start();
            worker.Join();
            OnPostExecute(result);
        }
    }

    public static class Build
    {
        public static class VERSION
        {
            public const string Release = "9";
        }
    }
}

namespace Android.Net
{
    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
    }

    public class NetworkInfo
    {
        /// <summary>
        /// Always true here, so only a null ActiveNetworkInfo shows offline; on Android,
        /// IsConnected reflects the network state.
        /// </summary>
        public bool IsConnected => true;
    }

    public class Uri : Java.Lang.Object
    {
        string text;
        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public override string ToString() => text;
    }
}

namespace Java.Lang
{
    public class Object
    {
        int value;
        public static implicit operator Object(int value) => new Object { value = value };
        public static explicit operator int(Object o) => o.value;
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}
