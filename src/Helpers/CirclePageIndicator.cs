/*
 * Draws a row of dots for a ViewPager. SetViewPager must come before SetCurrentItem, which goes
 * through the pager, and before any dots are drawn. After it, the pager reports selections to
 * OnPageSelected, which updates currentPage, redraws and passes the event to the one listener set
 * by SetOnPageChangeListener. Each setter only changes a paint or the radius and invalidates, so
 * the next OnDraw uses it. The page count is read from the adapter at each draw, so
 * NotifyDataSetChanged only has to redraw.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;

namespace Android_nl.Helpers
{
    // One circle per page of its ViewPager, in the page colour with a stroke; the current page's is
    // filled in the fill colour. It follows the pager's page changes and forwards them.
    public class CirclePageIndicator : View, PageIndicator
    {
        private ViewPager viewPager;
        private ViewPager.IOnPageChangeListener listener;
        private int currentPage;
        /// <summary>
        /// Starts at 0, which gives every circle no size until SetRadius is called.
        /// </summary>
        private float radius;
        private Paint paintPageFill = new Paint();
        private Paint paintStroke = new Paint();
        private Paint paintFill = new Paint();

        public CirclePageIndicator(Context context) : base(context)
        {
            paintPageFill.SetStyle(Paint.Style.Fill);
            paintStroke.SetStyle(Paint.Style.Stroke);
            paintFill.SetStyle(Paint.Style.Fill);
        }

        public void SetViewPager(ViewPager view)
        {
            viewPager = view;
            viewPager.AddOnPageChangeListener(this);
            // The pager may already be past page 0, so the indicator starts from its current item.
            currentPage = viewPager.CurrentItem;
            Invalidate();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            // Attaching first lets the pager's report of the new page reach OnPageSelected.
            SetViewPager(view);
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            viewPager.CurrentItem = item;
        }

        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
        {
            this.listener = listener;
        }

        public void NotifyDataSetChanged()
        {
            Invalidate();
        }

        public void OnPageScrollStateChanged(int state)
        {
            if (listener != null)
                listener.OnPageScrollStateChanged(state);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            if (listener != null)
                listener.OnPageScrolled(position, positionOffset, positionOffsetPixels);
        }

        public void OnPageSelected(int position)
        {
            currentPage = position;
            Invalidate();
            if (listener != null)
                listener.OnPageSelected(position);
        }

        public void SetRadius(float radius)
        {
            this.radius = radius;
            Invalidate();
        }

        public void SetPageColor(Color pageColor)
        {
            paintPageFill.Color = pageColor;
            Invalidate();
        }

        public void SetStrokeColor(Color strokeColor)
        {
            paintStroke.Color = strokeColor;
            Invalidate();
        }

        public void SetStrokeWidth(float strokeWidth)
        {
            paintStroke.StrokeWidth = strokeWidth;
            Invalidate();
        }

        public void SetFillColor(Color fillColor)
        {
            paintFill.Color = fillColor;
            Invalidate();
        }

        // The circles stand on one line, three radii apart.
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (viewPager == null)
                return;

            // Needs an adapter set on the pager, as Count is read from it.
            for (int i = 0; i < viewPager.Adapter.Count; i++)
            {
                // Centres are 3 radii apart and the first is one radius in: radius 10 gives x 10,
                // 40 and 70, all at y 10, with a gap of one radius between circles.
                float cx = radius * (3 * i + 1);
                canvas.DrawCircle(cx, radius, radius, paintPageFill);
                canvas.DrawCircle(cx, radius, radius, paintStroke);
            }
            // Drawn last, over the current page's circle, so its fill shows on top.
            canvas.DrawCircle(radius * (3 * currentPage + 1), radius, radius, paintFill);
        }
    }
}
