// Stand-in for Mono.Android and the Android support libraries (not the real API): a plain device,
// 1080 x 1920 at density 3, that starts the app's activities and prints what it does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    // The device's part: the started activities in order (the last one is the screen), the
    // network switch and the dialog shown last.
    public static class Device
    {
        public static bool Online = true;
        public static List<Activity> Activities = new List<Activity>();
        public static AlertDialog.Builder Dialog;
        public static List<string> Journal = new List<string>();
        internal static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";

        public static Activity Top => Activities.LastOrDefault();

        public static void Print(string line)
        {
            Journal.Add(line);
            Console.WriteLine(line);
        }

        public static void Launch(Assembly app) =>
            Start(new Intent(null, app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));

        internal static void Start(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Activities.Add(activity);
            Print("start " + intent.Component.Name + intent.Extras);
            activity.OnCreate(null);
            activity.InvalidateOptionsMenu();
        }

        public static void Tap(int itemId) => Top.OnOptionsItemSelected(Top.Menu.FindItem(itemId) ?? new MenuItem(itemId));

        // The app's resources: names from its Resource class by value, files beside the program.
        public static string ResourceName(Assembly app, int id) => app.GetTypes().Where(t => t.DeclaringType?.Name == "Resource")
            .SelectMany(t => t.GetFields()).First(f => (int)f.GetValue(null) == id).Name;

        // By name, or by an "@+id/name" reference.
        public static int ResourceId(Assembly app, string name) => (int)app.GetTypes()
            .First(t => t.FullName.EndsWith("Resource+Id")).GetField(name.Substring(name.IndexOf('/') + 1)).GetValue(null);

        internal static XElement Load(params string[] path) => XDocument.Load(Path.Combine(AppContext.BaseDirectory, Path.Combine(path))).Root;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher, NoHistory;
        public string Label, Theme;
        public ScreenOrientation ScreenOrientation;
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public Dictionary<int, View> Views = new Dictionary<int, View>();
        public Menu Menu;
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager { get; } = new Display();
        public MenuInflater MenuInflater => new MenuInflater(GetType().Assembly);

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        // One view per element of the layout that has an id: a framework widget by its class
        // name, any other view by its full name.
        public void SetContentView(int layoutResID)
        {
            var app = GetType().Assembly;
            var types = app.GetTypes().Concat(typeof(View).Assembly.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t)).ToList();
            foreach (var element in Device.Load("Resources", "layout", Device.ResourceName(app, layoutResID) + ".axml").DescendantsAndSelf())
            {
                var id = (string)element.Attribute(Device.Ns + "id");
                if (id == null)
                    continue;
                var tag = element.Name.LocalName;
                var type = types.First(t => t.Name == tag || string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase));
                Views[Device.ResourceId(app, id)] = (View)Activator.CreateInstance(type, this);
            }
        }

        public T FindViewById<T>(int id) where T : View => Views.TryGetValue(id, out var view) ? (T)view : null;

        /// <summary>
        /// Removes the activity at once and calls no OnPause or OnDestroy, unlike Android, which
        /// finishes it later through its lifecycle.
        /// </summary>
        public void Finish()
        {
            Device.Activities.Remove(this);
            Device.Print("finish " + GetType().Name);
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>
        /// Rebuilds the menu at once, unlike Android, which only marks it and calls
        /// OnCreateOptionsMenu when the menu is next needed.
        /// </summary>
        public void InvalidateOptionsMenu()
        {
            Menu = new Menu();
            OnCreateOptionsMenu(Menu);
            OnPrepareOptionsMenu(Menu);
        }
    }

    public class AlertDialog
    {
        public class Builder
        {
            string title, message, button;
            EventHandler<DialogClickEventArgs> handler;

            public Builder(Context context, int themeResId) { }
            public void SetTitle(string title) => this.title = title;
            public void SetMessage(string message) => this.message = message;

            public void SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                button = text;
                this.handler = handler;
            }

            /// <summary>
            /// Only records the builder as Device.Dialog and prints it. Android's Show creates,
            /// shows and returns an AlertDialog, and its setters return the builder for chaining.
            /// </summary>
            public void Show()
            {
                Device.Dialog = this;
                Device.Print($"dialog {title} | {message} | [{button}]");
            }

            // The user presses the positive button.
            public void Press()
            {
                Device.Dialog = null;
                handler(this, new DialogClickEventArgs());
            }
        }
    }
}
