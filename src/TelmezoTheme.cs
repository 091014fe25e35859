/*
 * Holds the app's colour scheme as public fields of resolved colours, drawables and style resource
 * IDs, so views read ready values instead of looking up resources. The instance from Instance
 * fills them in its constructor by calling SetTheme. SetTheme reads the chosen theme name from
 * Global.GetColorTheme, maps it to a ThemeName and loads every field from resources whose names
 * share that theme's prefix (light_, dark_ or blackout_), through the application context. Calling
 * SetTheme again reloads the fields in place, so values read before the call keep the old theme;
 * nothing here notifies readers of the change.
 */
using System;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.App;

namespace Telmezo.Droid
{

    public class TelmezoTheme
    {
        /// <summary>
        /// Resource lookups happen on first access to Instance, so that access must come after
        /// Application.Context is available.
        /// </summary>
        private static readonly Lazy<TelmezoTheme> lazy = new Lazy<TelmezoTheme>(() => new TelmezoTheme());

        /// <summary>
        /// The constructor is public, so a second object can exist beside Instance; each loads its
        /// fields from the same current setting.
        /// </summary>
        public TelmezoTheme()
        {
            SetTheme();
        }

        /// <summary>
        /// Records which branch of SetTheme last ran; it is Light whenever the stored name is none
        /// of the three known strings.
        /// </summary>
        public ThemeName CurrentTheme;

        public static TelmezoTheme Instance { get { return lazy.Value; } }

        private object locker = new object();
        

        /// <summary>
        /// Color fields are structs holding resolved ARGB values; assigning one elsewhere copies
        /// the value, not a link back to the theme.
        /// </summary>
        public Color DefaultText, LinkHighlight;
        /// <summary>
        /// SetTheme replaces Drawable fields rather than updating them, so code holding the
        /// previous object keeps it. Ripple is only assigned on SDK levels above 19 and otherwise
        /// stays null.
        /// </summary>
        public Drawable Divider, Ripple, ImagePlaceholder, NoImage, ThumbnailLoad;
        /// <summary>
        /// Style resource IDs chosen per theme, one from its _Toolbar style and one from its
        /// _NonToolbar style.
        /// </summary>
        public int GlobalToolbarTheme, GlobalNonToolbarTheme;
        public Color FeedsBackground, FeedRowTitleBackground, FeedRowTitle;
        public Color FeedCardBackground, FeedCardTitleBackground, FeedCardTitle;
        public Color FeedCardSourceBackground, FeedCardSource, FeedCardDateBackground, FeedCardDate;
        public Drawable ArticleSourceBackground;
        public Color ArticleSource, ArticleTitle, ArticleDateAuthor, ArticleContent;

        /// <summary>
        /// Background colours for article screens and list items, assigned at the end of each
        /// branch.
        /// </summary>
        public Color ArticleBackground;

        public Color ListItemBackground;

        /// <summary>
        /// Every branch assigns the same set of fields, so after any call they all belong to one
        /// theme, apart from Ripple on SDK 19 and below.
        /// </summary>
        public void SetTheme()
        {

            // Set first so an empty, null or unknown name still yields a complete theme. For
            // example "Dark", differing only in case, matches none of the ordinal comparisons
            // below and gives Light.
            CurrentTheme = ThemeName.Light;

        




            // The name is fetched again for each comparison, so "blackout" or an unknown name
            // costs three calls.
            if (Global.GetColorTheme() == "light")
            {
                CurrentTheme = ThemeName.Light;
            }
            else if (Global.GetColorTheme() == "dark")
            {
                CurrentTheme = ThemeName.Dark;
            }
            else if(Global.GetColorTheme() == "blackout")
            {
                CurrentTheme = ThemeName.Blackout;
            }


            // One branch per enum value, differing only in resource prefix. A new field must be
            // added to all three branches, or it keeps the value from the previous theme.
            if (CurrentTheme == ThemeName.Light)
            {

                // These IDs are constants from the generated Resource class, so no lookup happens
                // here.
                GlobalToolbarTheme = Resource.Style.AppTheme_Light_Toolbar;
                GlobalNonToolbarTheme = Resource.Style.AppTheme_Light_NonToolbar;


                // Default Text
                DefaultText = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_default_text));

                // Links
                LinkHighlight = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_link_highlight));

                // Default -- Divider
                Divider = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.light_divider);

                // Default -- Selector Ripple
                if ((int)Android.OS.Build.VERSION.SdkInt > 19)
                {
                    // The > 19 test loads the ripple on SDK 20 and above. On older devices Ripple
                    // keeps whatever it held before, which is null if no ripple was ever loaded.
                    Ripple = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.light_ripple);
                }


                // Three image drawables named for placeholder, no-image and thumbnail-loading
                // states, each from this theme's resources.
                ImagePlaceholder = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.light_image_placeholder);
                NoImage = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.light_noimage);
                ThumbnailLoad = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.light_thumbnail_load);



                // Feeds screen colours: the screen background, then the row title's background and
                // text.
                FeedsBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feeds_background));
                FeedRowTitleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_row_title_background));
                FeedRowTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_row_title));

                // Card colours come in background and text pairs for the card body, title, source
                // and date.
                FeedCardBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_background));
                FeedCardTitleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_title_background));
                FeedCardTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_title));
                FeedCardSourceBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_source_background));
                FeedCardSource = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_source));
                FeedCardDateBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_date_background));
                FeedCardDate = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_feed_card_date));



                // The article's source background is a Drawable, the only article value that is
                // not a Color.
                ArticleSourceBackground = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.light_article_source_background);
                ArticleSource = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_article_source));
                ArticleTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_article_title));
                ArticleDateAuthor = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_article_date_author));
                ArticleContent = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_article_content));
                ArticleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_article_background));


                // The last assignment of the Light branch; the Dark and Blackout branches assign
                // the same fields in the same order.
                ListItemBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.light_list_item_background));
            }
            else if (CurrentTheme == ThemeName.Dark)
            {


                // Dark branch: the same field list as Light, with dark_ resources and Dark style
                // IDs.
                GlobalToolbarTheme = Resource.Style.AppTheme_Dark_Toolbar;
                GlobalNonToolbarTheme = Resource.Style.AppTheme_Dark_NonToolbar;


                // Default (Body) Text
                DefaultText = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_default_text));
                LinkHighlight = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_link_highlight));
                Divider = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.dark_divider);
                // Same SDK test as Light; switching themes on an SDK 19 device leaves Ripple as it
                // was before, possibly null.
                if ((int)Android.OS.Build.VERSION.SdkInt > 19)
                {
                    Ripple = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.dark_ripple);
                }
                ImagePlaceholder = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.dark_image_placeholder);
                NoImage = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.dark_noimage);
                ThumbnailLoad = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.dark_thumbnail_load);




                // Lookups go through the application context, so SetTheme needs no activity and
                // can run from the lazy constructor.
                FeedsBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feeds_background));
                FeedRowTitleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_row_title_background));
                FeedRowTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_row_title));

                FeedCardBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_background));
                FeedCardTitleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_title_background));
                FeedCardTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_title));
                FeedCardSourceBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_source_background));
                FeedCardSource = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_source));
                FeedCardDateBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_date_background));
                FeedCardDate = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_feed_card_date));



                ArticleSourceBackground = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.dark_article_source_background);
                ArticleSource = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_article_source));
                ArticleTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_article_title));
                ArticleDateAuthor = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_article_date_author));
                ArticleContent = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_article_content));
                ArticleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_article_background));

                ListItemBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.dark_list_item_background));
            }
            else if (CurrentTheme == ThemeName.Blackout)
            {


                // Blackout branch, reached only for the exact string "blackout"; its style IDs
                // come from the Blackout styles.
                GlobalToolbarTheme = Resource.Style.AppTheme_Blackout_Toolbar;
                GlobalNonToolbarTheme = Resource.Style.AppTheme_Blackout_NonToolbar;

                // Default -- Text
                DefaultText = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_default_text));
                LinkHighlight = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_link_highlight));
                Divider = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.blackout_divider);
                // Third copy of the SDK test; a change to the ripple rule must be made in all
                // three branches.
                if ((int)Android.OS.Build.VERSION.SdkInt > 19)
                {
                    Ripple = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.blackout_ripple);
                }
                ImagePlaceholder = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.blackout_image_placeholder);
                NoImage = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.blackout_noimage);
                ThumbnailLoad = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.blackout_thumbnail_load);


                // As in the other branches, feed list colours come before card colours; the order
                // has no effect, since each assignment is independent.
                FeedsBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feeds_background));
                FeedRowTitleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_row_title_background));
                FeedRowTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_row_title));

                FeedCardBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_background));
                FeedCardTitleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_title_background));
                FeedCardTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_title));
                FeedCardSourceBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_source_background));
                FeedCardSource = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_source));
                FeedCardDateBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_date_background));
                FeedCardDate = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_feed_card_date));


                ArticleSourceBackground = ContextCompat.GetDrawable(Android.App.Application.Context, Resource.Drawable.blackout_article_source_background);
                ArticleSource = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_article_source));
                ArticleTitle = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_article_title));
                ArticleDateAuthor = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_article_date_author));
                ArticleContent = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_article_content));
                ArticleBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_article_background));

                // After this line every field reflects Blackout. No code follows the branches, so
                // CurrentTheme and the fields agree when SetTheme returns, apart from Ripple below
                // SDK 20.
                ListItemBackground = new Color(ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.blackout_list_item_background));
            }

        }
        /// <summary>
        /// Nested inside TelmezoTheme, so other code names it TelmezoTheme.ThemeName; its three
        /// values match the three lower-case strings SetTheme accepts.
        /// </summary>
        public enum ThemeName
        {
            Light,
            Dark,
            Blackout,
        }
    }
}
