// The device's part: launches the app, starts an activity with extras, taps, and prints the top
// screen. Words: [offline] [<Activity> key=value ...] [tap <menu item id>|home|dialog ...]
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android_nl.Helpers;

// Activity types and resource ids are both looked up in this assembly.
var app = typeof(Android_nl.Resource).Assembly;
var words = args.ToList();
// offline counts only as the first word and is removed, so the rest parses the same either way.
if (words.FirstOrDefault() == "offline")
{
    Device.Online = false;
    words.RemoveAt(0);
}

Device.Launch(app);
if (words.Count > 0 && words[0] != "tap")
{
    var intent = new Intent(Device.Top, app.GetType("Android_nl.Activities." + words[0]));
    // Only the key=value words right after the activity name count. Split keeps the text after the
    // first '=', and a value that parses as int is put as int, so id=12 gives 12 and q=a=b gives
    // a=b.
    foreach (var extra in words.Skip(1).TakeWhile(w => w.Contains('=')).Select(w => w.Split('=', 2)))
        intent.PutExtra(extra[0], int.TryParse(extra[1], out var number) ? number : extra[1]);
    Device.Top.StartActivity(intent);
}

// Starts at the first tap and reads words in pairs, taking every second word as a target without
// checking the word before it.
for (int i = words.IndexOf("tap"); i >= 0 && i + 1 < words.Count; i += 2)
{
    Console.WriteLine("tap " + words[i + 1]);
    if (words[i + 1] == "dialog")
        Device.Dialog.Press();
    else
        Device.Tap(words[i + 1] == "home" ? Android.Resource.Id.Home : Device.ResourceId(app, words[i + 1]));
}

var screen = Device.Top;
Console.WriteLine("screen " + screen.GetType().Name);
foreach (var (id, view) in screen.Views)
{
    // Each view draws on a fresh canvas so the indicator's circles can be read back from it.
    var canvas = new Canvas();
    view.Draw(canvas);
    Console.WriteLine($"  {Device.ResourceName(app, id)} {view.Visibility} " + view switch
    {
        TextView text => text.Text,
        WebView web => web.Data,
        Toolbar toolbar => toolbar.Title,
        ViewPager pager => $"{pager.Adapter.Count} pages, page {pager.CurrentItem}: "
            + string.Join(", ", pager.Children.Select(p => ((ImageView)p).Bitmap?.ByteCount + " bytes")),
        CirclePageIndicator => string.Join(" ", canvas.Circles.Select(c => $"({c.X},{c.Y} r{c.Radius} {c.Color} {c.Style})")),
        _ => ""
    });
}
foreach (var item in screen.Menu.Items)
    Console.WriteLine($"  menu {Device.ResourceName(app, item.ItemId)} {(item.Visible ? "shown" : "hidden")} {item.Title}");
