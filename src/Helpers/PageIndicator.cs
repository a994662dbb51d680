/*
 * Contract for a view that tracks a ViewPager's position, bound through SetViewPager and refreshed
 * through NotifyDataSetChanged.
 */
using Android.Support.V4.View;

namespace Android_nl.Helpers
{
    public interface PageIndicator : ViewPager.IOnPageChangeListener
    {

        void SetViewPager(ViewPager view);

        void SetViewPager(ViewPager view, int initialPosition);

        void SetCurrentItem(int item);

        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

        void NotifyDataSetChanged();
    }
}
