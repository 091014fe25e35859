/*
 * Shows the article_fragment layout as a dialog fragment's content; OnCreate adds nothing beyond
 * the base call.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
    public class ArticlePreviewFragment : DialogFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // False leaves attaching to the fragment machinery; the container only supplies layout
            // parameters.
            return inflater.Inflate(Resource.Layout.article_fragment, container, false);

        }



    }
}
