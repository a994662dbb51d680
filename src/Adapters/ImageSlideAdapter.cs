/*
 * Feeds a ViewPager with image pages. InstantiateItem builds and adds an ImageView for a position
 * and returns that view as the page's key. IsViewFromObject compares a view with that key, and
 * DestroyItem removes the view again.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace Android_nl.Adapters
{
    // One page per picture, base64-encoded in its uri; an empty uri gives an empty page.
    public class ImageSlideAdapter : PagerAdapter
    {
        private Context context;
        private List<string> listUri;
        private int width;

        public ImageSlideAdapter(Context context, List<string> listUri, int width)
        {
            this.context = context;
            this.listUri = listUri;
            this.width = width;
        }

        public override int Count
        {
            get { return listUri.Count; }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view == @object;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            ImageView imageView = new ImageView(context);
            // Same 3:2 ratio as the slider.
            imageView.LayoutParameters = new ViewGroup.LayoutParams(width, (width * 2) / 3);
            if (!string.IsNullOrEmpty(listUri[position]))
            {
                // A non-empty uri that is not valid base64 makes FromBase64String throw
                // FormatException; bytes Android cannot decode give a null bitmap and so a blank
                // page.
                byte[] image = Convert.FromBase64String(listUri[position]);
                imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(image, 0, image.Length));
            }
            container.AddView(imageView);
            return imageView;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }
    }
}
