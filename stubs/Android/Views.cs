// Stand-in for Mono.Android and the support libraries (not the real API): views, menus, widgets,
// the pager and graphics. Nothing is rendered: a Canvas records the circles drawn on it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { }
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        /// <summary>
        /// Does nothing in this stub; on Android it schedules a redraw that calls OnDraw, so here a
        /// view is drawn only when Draw is called.
        /// </summary>
        public void Invalidate() { }
        public void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }
    }

    public class ViewGroup : View
    {
        public List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        /// <summary>
        /// Adds with no check, unlike Android, which throws when the child already has a parent.
        /// </summary>
        public void AddView(View child) => Children.Add(child);
        public void RemoveView(View view) => Children.Remove(view);

        public class LayoutParams
        {
            public int Width, Height;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
    }

    public class Menu : IMenu
    {
        public List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    public class MenuItem : IMenuItem
    {
        public MenuItem(int itemId) => ItemId = itemId;
        public int ItemId { get; }
        public string Title { get; private set; }
        public bool Visible { get; private set; } = true;

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public IMenuItem SetVisible(bool visible)
        {
            Visible = visible;
            return this;
        }
    }

    // Reads Resources/menu/<name>.xml: one item per element with an id.
    public class MenuInflater
    {
        readonly Assembly app;
        public MenuInflater(Assembly app) => this.app = app;

        public void Inflate(int menuRes, IMenu menu) => ((Menu)menu).Items.AddRange(Device.Load("Resources", "menu", Device.ResourceName(app, menuRes) + ".xml")
            .Elements("item").Select(i => new MenuItem(Device.ResourceId(app, (string)i.Attribute(Device.Ns + "id")))));
    }

    public enum WindowFeatures { IndeterminateProgress = 5 }

    public class Window
    {
        /// <summary>
        /// Always true here; Android returns false for a feature it does not support and throws
        /// when called after content has been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : IWindowManager
    {
        public Display DefaultDisplay => this;

        public void GetSize(Point outSize)
        {
            // Fixed size in this stub; Android fills in the real display's size.
            outSize.X = 1080;
            outSize.Y = 1920;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Bitmap Bitmap { get; private set; }
        public void SetImageBitmap(Bitmap bm) => Bitmap = bm;
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context context) : base(context) { }
        public string Data { get; private set; }
        public void LoadData(string data, string mimeType, string encoding) => Data = data;
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public string Title { get; set; }
    }
}

namespace Android.Support.V7.App
{
    using Android.Support.V7.Widget;

    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar = new ActionBar(toolbar);
        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
    }

    // The action bar shown by the toolbar: its title is the toolbar's.
    public class ActionBar
    {
        readonly Toolbar toolbar;
        public ActionBar(Toolbar toolbar) => this.toolbar = toolbar;
        public string Title { set => toolbar.Title = value; }
        /// <summary>
        /// These three do nothing here, unlike the support ActionBar, where they change the up
        /// arrow, the home button and whether the title shows.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
    }
}

namespace Android.Support.V4.View
{
    using Android.Views;

    // Setting the adapter instantiates the current page; a new current item is instantiated and
    // announced to the listeners, as on Android.
    public class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        PagerAdapter adapter;
        int currentItem;

        public ViewPager(Context context) : base(context) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                currentItem = 0;
                pages[0] = adapter.InstantiateItem(this, 0);
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set
            {
                var item = System.Math.Clamp(value, 0, adapter.Count - 1);
                if (item == currentItem)
                    return;
                currentItem = item;
                if (!pages.ContainsKey(item))
                    pages[item] = adapter.InstantiateItem(this, item);
                listeners.ForEach(l => l.OnPageSelected(item));
                listeners.ForEach(l => l.OnPageScrolled(item, 0, 0));
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);
        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object);
    }
}

namespace Android.Graphics
{
    public class Point
    {
        public int X, Y;
    }

    public struct Color
    {
        public int Argb;

        /// <summary>
        /// Takes only hex strings, with 6-digit values given an FF alpha; Android also accepts
        /// colour names such as red and throws IllegalArgumentException on bad input, where this
        /// stub throws a .NET exception.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            return new Color { Argb = (int)System.Convert.ToUInt32((hex.Length == 6 ? "FF" : "") + hex, 16) };
        }

        public override string ToString() => "#" + Argb.ToString("X8");
    }

    public class Paint
    {
        public enum Style { Fill, Stroke }

        public Style PaintStyle { get; private set; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }
        public void SetStyle(Style style) => PaintStyle = style;
        public void SetTypeface(Typeface typeface) { }

        // No fonts here: each character is taken as half the text size wide.
        public float MeasureText(string text) => text.Length * TextSize / 2;
    }

    public class Typeface
    {
        public static readonly Typeface Default = new Typeface();
    }

    // Holds the picture's bytes; nothing is decoded.
    public class Bitmap
    {
        public int ByteCount { get; internal set; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Always returns a Bitmap whose ByteCount is the given length; Android returns null for
        /// data it cannot decode, and there ByteCount is the size of the decoded pixels.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => new Bitmap { ByteCount = length };
    }

    public class Canvas
    {
        public List<(float X, float Y, float Radius, Color Color, Paint.Style Style)> Circles = new List<(float, float, float, Color, Paint.Style)>();
        public void DrawCircle(float cx, float cy, float radius, Paint paint) => Circles.Add((cx, cy, radius, paint.Color, paint.PaintStyle));
    }
}
