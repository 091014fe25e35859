/*
 * Shows one feed article in a support-library fragment: title, date and author line, feed source
 * with favicon, an optional main image, and a body built from tagged content blocks into one
 * styled spannable text. State comes in through Load, either from a passed item or from one
 * fetched on a background thread, and is then written to and read back from the saved-instance
 * bundle. OnCreateView restores that state and fills the views, and OnResume starts the image and
 * favicon downloads. SetArticleContent and ReplaceLinks share the SpanStyles list, which records
 * character ranges that are styled only after all the text is joined. LoadFullText fetches the
 * full article once and re-renders it on the UI thread.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Support.V4.Print;

using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using Android.Support.V4.App;
using Android.App;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using Android.Views.Animations;

namespace Telmezo.Droid
{
    public class ArticleViewPagerFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// The Guid ids are stored in the bundle as strings and parsed back with Guid.Parse in
        /// OnCreateView.
        /// </summary>
        public Guid FeedItemID { get; set; }
        public Guid NextItemID { get; set; }
        public Guid PrevItemID { get; set; }
        public Guid UserFeedID { get; set; }
        public string ArticleTitle { get; set; }
        public string ArticleDateAuthorLine { get; set; }
        public string ArticleContent { get; set; }
        /// <summary>
        /// Summary content blocks. OnCreateView uses them only when ArticleContentObjectsFull is
        /// null.
        /// </summary>
        public IList<FeedItemContentItemsView> ArticleContentObjects { get; set; }
        /// <summary>
        /// Full-text content blocks, filled by Load or by LoadFullText. When set, they take
        /// priority over the summary and the full-text button stays hidden.
        /// </summary>
        public IList<FeedItemContentItemsView> ArticleContentObjectsFull { get; set; }
        public string ArticleLink { get; set; }
        public string ArticleURLSlug { get; set; }
        public string FeedSourceTitle { get; set; }
        public bool IsRead { get; set; }
        public bool IsSaved { get; set; }
        public bool HasMainImage { get; set; }
        public string MainImageURL { get; set; }
        public string LargeMainImageURL { get; set; }
        public string FeedSourceIconURL { get; set; }
        /// <summary>
        /// Set true only by Load after a fetch with no network error, or restored from the bundle.
        /// It gates both content rendering in OnCreateView and image loading in OnResume.
        /// </summary>
        public bool Loaded { get; set; }
        public bool FullTextAvailable { get; set; }
        /// <summary>
        /// Token passed to every Service.Instance call made here.
        /// </summary>
        public string CurrentToken { get; set; }

        /// <summary>
        /// The downloaded bitmaps are kept in fields so OnSaveInstanceState can recycle them.
        /// articleImage is also handed to the enlarge dialog.
        /// </summary>
        private Bitmap articleImage { get; set; }
        private Bitmap articleImageLarge { get; set; }
        private Bitmap feedSourceIconImage { get; set; }
        private FadeImageView articleFadeImage { get; set; }
        private FadeImageView articleFeedSourceIcon { get; set; }

        /// <summary>
        /// Rebuilt at the start of each SetArticleContent call. ReplaceLinks appends to it, so
        /// links only become spans once the list exists.
        /// </summary>
        private IList<SpanStyle> SpanStyles;

        /// <summary>
        /// Matches tags of the form [url=x]here[/url], where neither part contains a square
        /// bracket. It captures "x" as the url group and "here" as the title group.
        /// </summary>
        static public Regex EmbeddedURLTag = new Regex(@"\[url=(?<url>[^\[\]]+)\](?<title>[^\[\]]+)\[/url\]");

        /// <summary>
        /// Used when the system recreates the fragment. All state then comes from the bundle in
        /// OnCreateView.
        /// </summary>
        public ArticleViewPagerFragment() : base()
        {
            Loaded = false;
        }

        public ArticleViewPagerFragment(FeedItemView feeditem, string Token) : base()
        {
            CurrentToken = Token;
            Load(feeditem);
        }

        /// <summary>
        /// Load runs on a thread-pool thread once the service call completes, not before this
        /// constructor returns. Until then the fields keep their defaults and Loaded stays false.
        /// </summary>
        public ArticleViewPagerFragment(Guid FeedID, Guid ItemID, string Token) : base()
        {
            CurrentToken = Token;
            Task.Run(async () =>
            {
                Log.Debug("Telmezo", "Loading article from DB: " + FeedID.ToString());
                var feeditem = await Service.Instance.UserFeedItem(Token, FeedID, ItemID);
                Load(feeditem);
            });
        }

        /// <summary>
        /// On a network error nothing is copied and Loaded keeps its previous value. The date line
        /// joins two fields, so "2 hours ago" and "Staff" give "2 hours ago By Staff".
        /// </summary>
        public void Load(FeedItemView feeditem)
        {
            if (!feeditem.NetworkError)
            {
                UserFeedID = feeditem.UserFeedID;
                FeedItemID = feeditem.ID;
                NextItemID = feeditem.NextSiblingID;
                PrevItemID = feeditem.PrevSiblingID;
                IsRead = feeditem.IsRead;
                IsSaved = feeditem.IsSaved;
                ArticleTitle = feeditem.Title;
                ArticleDateAuthorLine = feeditem.DatePublishedLocalPretty + " By " + feeditem.Author;
                ArticleLink = feeditem.Link;
                FeedSourceTitle = feeditem.FeedSourceTitle;
                FullTextAvailable = feeditem.FullTextAvailable;
                ArticleURLSlug = feeditem.URLSlug;
                // The image fields are copied only when the images setting is on. Otherwise
                // HasMainImage keeps its current value, false for a new fragment, and no main
                // image is shown.
                if (Global.GetImagesDisplay())
                {
                    HasMainImage = feeditem.HasMainImage;
                    MainImageURL = feeditem.MainImageURL;
                    LargeMainImageURL = feeditem.LargeMainImageURL;
                }
                FeedSourceIconURL = feeditem.FeedSourceFavicon;
                ArticleContentObjects = feeditem.Content;
                ArticleContentObjectsFull = feeditem.ContentFull;
                Loaded = true;
            }

        }

        /// <summary>
        /// Frees the bitmaps and clears both image views before writing every field as a string or
        /// bool. OnResume downloads the images again afterwards.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            Log.Debug("Telmezo", "Saving Article Fragment Instance State");
            base.OnSaveInstanceState(outState);

            if (articleImage != null)
            {
                articleImage.Recycle();
                articleImage.Dispose();
                articleImage = null;
            }
            if (articleImageLarge != null)
            {
                articleImageLarge.Recycle();
                articleImageLarge.Dispose();
                articleImageLarge = null;
            }
            if (feedSourceIconImage != null)
            {
                feedSourceIconImage.Recycle();
                feedSourceIconImage.Dispose();
                feedSourceIconImage = null;
            }
            // Both image views are cleared before their old drawables are disposed, so the views
            // never draw a disposed drawable. A view with no image or favicon has none to dispose.
            var image = articleFadeImage.Drawable;
            articleFadeImage.SetImageBitmap(null);
            image?.Dispose();

            var image2 = articleFeedSourceIcon.Drawable;
            articleFeedSourceIcon.SetImageBitmap(null);
            image2?.Dispose();

            // The Guids go in as strings because they are restored with Guid.Parse.
            outState.PutString("FeedItemID", FeedItemID.ToString());
            outState.PutString("NextItemID", NextItemID.ToString());
            outState.PutString("PrevItemID", PrevItemID.ToString());
            outState.PutString("UserFeedID", UserFeedID.ToString());
            outState.PutString("ArticleTitle", ArticleTitle);
            outState.PutString("ArticleDateAuthorLine", ArticleDateAuthorLine);
            // A serialization failure is swallowed, and keys not yet written stay absent.
            // OnCreateView skips an absent or empty JSON string, so the list stays null, and when
            // both lists are null the full text is fetched again.
            try
            {
                outState.PutString("ArticleContent", ArticleContent);
                outState.PutString("ArticleContentObjects", JsonConvert.SerializeObject(ArticleContentObjects));
                outState.PutString("ArticleContentObjectsFull", JsonConvert.SerializeObject(ArticleContentObjectsFull));
            }
            catch
            {

            }
            outState.PutString("ArticleLink", ArticleLink);
            outState.PutString("FeedSourceTitle", FeedSourceTitle);
            outState.PutBoolean("IsRead", IsRead);
            outState.PutBoolean("IsSaved", IsSaved);
            outState.PutBoolean("Loaded", Loaded);
            outState.PutBoolean("HasMainImage", HasMainImage);
            outState.PutString("MainImageURL", MainImageURL);
            outState.PutString("LargeMainImageURL", LargeMainImageURL);
            outState.PutString("FeedSourceIconURL", FeedSourceIconURL);
            outState.PutString("CurrentToken", CurrentToken);
            outState.PutBoolean("FullTextAvailable", FullTextAvailable);
            outState.PutString("ArticleURLSlug", ArticleURLSlug);
        }
        
        /// <summary>
        /// The images are reloaded on every resume, because saving state recycles the bitmaps and
        /// empties the views.
        /// </summary>
        public override void OnResume()
        {
            Log.Debug("Telmezo", "Restoring Article Fragment Instance State" + HasMainImage.ToString());
            base.OnResume();
            if (Loaded)
            {
                LoadImage(MainImageURL, articleFadeImage);
                LoadIcon(FeedSourceIconURL, articleFeedSourceIcon);
            }
        }

        /// <summary>
        /// Values in a non-null bundle override anything the constructors set. The views are then
        /// inflated fresh, hidden, themed, and shown only for the parts that have data.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Log.Debug("Telmezo", "Creating Article Fragment View: " + FeedItemID.ToString());
            base.OnCreateView(inflater, container, savedInstanceState);

            if (savedInstanceState != null)
            {
                // Guid.Parse throws on null or malformed text, so the bundle must hold these four
                // ids as written by OnSaveInstanceState.
                UserFeedID = Guid.Parse(savedInstanceState.GetString("UserFeedID"));
                FeedItemID = Guid.Parse(savedInstanceState.GetString("FeedItemID"));
                NextItemID = Guid.Parse(savedInstanceState.GetString("NextItemID"));
                PrevItemID = Guid.Parse(savedInstanceState.GetString("PrevItemID"));
                ArticleTitle = savedInstanceState.GetString("ArticleTitle");
                ArticleDateAuthorLine = savedInstanceState.GetString("ArticleDateAuthorLine");
                ArticleContent = savedInstanceState.GetString("ArticleContent");
                var ArticleObjects = savedInstanceState.GetString("ArticleContentObjects");
                if (!string.IsNullOrEmpty(ArticleObjects))
                {
                    ArticleContentObjects = JsonConvert.DeserializeObject<IList<FeedItemContentItemsView>>(ArticleObjects);
                }
                var ArticleObjectsFull = savedInstanceState.GetString("ArticleContentObjectsFull");
                if (!string.IsNullOrEmpty(ArticleObjectsFull))
                {
                    ArticleContentObjectsFull = JsonConvert.DeserializeObject<IList<FeedItemContentItemsView>>(ArticleObjectsFull);
                }
                ArticleLink = savedInstanceState.GetString("ArticleLink");
                FeedSourceTitle = savedInstanceState.GetString("FeedSourceTitle");
                IsRead = savedInstanceState.GetBoolean("IsRead");
                IsSaved = savedInstanceState.GetBoolean("IsSaved");
                HasMainImage = savedInstanceState.GetBoolean("HasMainImage");
                MainImageURL = savedInstanceState.GetString("MainImageURL");
                LargeMainImageURL = savedInstanceState.GetString("LargeMainImageURL");
                FeedSourceIconURL = savedInstanceState.GetString("FeedSourceIconURL");
                CurrentToken = savedInstanceState.GetString("CurrentToken");
                FullTextAvailable = savedInstanceState.GetBoolean("FullTextAvailable");
                ArticleURLSlug = savedInstanceState.GetString("ArticleURLSlug");
                Loaded = savedInstanceState.GetBoolean("Loaded");
            }

            // Passing false leaves attaching the returned root to the fragment manager.
            var root = inflater.Inflate(Resource.Layout.fragment_article, container, false);

            var articleContainer = root.FindViewById<LinearLayout>(Resource.Id.article_fragment_review_container);
            var title = root.FindViewById<TextView>(Resource.Id.article_fragment_title);
            var dateAuthor = root.FindViewById<TextView>(Resource.Id.article_fragment_date);
            articleFadeImage = root.FindViewById<FadeImageView>(Resource.Id.article_fragment_main_image);
            articleFeedSourceIcon = root.FindViewById<FadeImageView>(Resource.Id.article_fragment_feed_icon);
            var sourceBackgroundArea = root.FindViewById<LinearLayout>(Resource.Id.article_fragment_source_detail);
            var feedSource = root.FindViewById<TextView>(Resource.Id.article_fragment_feed_source);
            var articleContentArea = root.FindViewById<TextView>(Resource.Id.article_fragment_content);
            var articleFetchFullTextButton = root.FindViewById<Button>(Resource.Id.article_fragment_webview_button);
            var articleFetchFullTextOpenBrowserButton = root.FindViewById<Button>(Resource.Id.article_fragment_webview_button_open_in_browser);
            var errorMessage = root.FindViewById<TextView>(Resource.Id.article_fragment_error_message);

            // Everything starts hidden. The Loaded branch reveals what it has, and the else branch
            // shows only the error message.
            title.Visibility = ViewStates.Gone;
            dateAuthor.Visibility = ViewStates.Gone;
            articleFadeImage.Visibility = ViewStates.Gone;
            feedSource.Visibility = ViewStates.Gone;
            sourceBackgroundArea.Visibility = ViewStates.Gone;
            articleFetchFullTextButton.Visibility = ViewStates.Gone;
            articleFetchFullTextOpenBrowserButton.Visibility = ViewStates.Gone;
            errorMessage.Visibility = ViewStates.Gone;

            articleContainer.SetBackgroundColor(TelmezoTheme.Instance.ArticleBackground);
            feedSource.SetTextColor(TelmezoTheme.Instance.ArticleSource);
            title.SetTextColor(TelmezoTheme.Instance.ArticleTitle);
            dateAuthor.SetTextColor(TelmezoTheme.Instance.ArticleDateAuthor);
            errorMessage.SetTextColor(TelmezoTheme.Instance.ArticleContent);
            sourceBackgroundArea.Background = TelmezoTheme.Instance.ArticleSourceBackground;

            if (Loaded)
            {
                // If applying the typeface throws, the title text and visibility set just before
                // it still stand.
                try
                {
                    title.Text = ArticleTitle;
                    title.Visibility = ViewStates.Visible;
                    title.SetTypeface(Global.GetArticleFontFamilyValue(), TypefaceStyle.Bold);
                }
                catch
                {

                }
                try
                {
                    dateAuthor.Text = ArticleDateAuthorLine;
                    dateAuthor.Visibility = ViewStates.Visible;
                    dateAuthor.Typeface = Global.GetArticleFontFamilyValue();
                }
                catch
                {

                }
                // Neither list is present, for example when the bundle lacked the JSON. The full
                // text is fetched off the UI thread. LoadFullText posts the rendering itself, and
                // only hiding the button is posted here.
                if (ArticleContentObjectsFull == null && ArticleContentObjects == null)
                {
                    try
                    {

                        Task.Run(async () =>
                        {
                            var updated = await LoadFullText(articleContentArea);
                            if (updated)
                            {
                                Application.SynchronizationContext.Post(_ =>
                                {
                                    articleFetchFullTextButton.Visibility = ViewStates.Gone;
                                }, null);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        var properties = new Dictionary<string, string> { { "Filename", "ArticleViewPagerFragment.cs" }, { "Where", "OnCreateView" }, { "Issue", "Error Redownloading Content Not In Bundle" } };
                        Crashes.TrackError(ex, properties);
                    }
                }
                else if (ArticleContentObjectsFull != null)
                {
                    SetArticleContent(ArticleContentObjectsFull, articleContentArea);
                }
                else if (ArticleContentObjects != null)
                {
                    SetArticleContent(ArticleContentObjects, articleContentArea);
                }
                feedSource.Text = FeedSourceTitle;
                // The favicon view is shown whenever a URL exists. The bitmap itself arrives later
                // through LoadIcon in OnResume.
                if (!string.IsNullOrEmpty(FeedSourceIconURL))
                {
                    articleFeedSourceIcon.Visibility = ViewStates.Visible;
                }
                else
                {
                    articleFeedSourceIcon.Visibility = ViewStates.Gone;
                }
                if (HasMainImage)
                {
                    try
                    {
                        articleFadeImage.Visibility = ViewStates.Visible;
                        // A tap opens the enlarge dialog with the bitmap held at that moment, plus
                        // the large image URL and the item id as text.
                        articleFadeImage.Click += delegate
                        {
                            var fragmentTransaction = FragmentManager.BeginTransaction();
                            var enlargeView = new EnlargeImageFragment(articleImage, LargeMainImageURL, FeedItemID.ToString());
                            enlargeView.Show(fragmentTransaction, "Fullscreen Image Fragment");
                        };
                    }
                    catch
                    {
                        articleFadeImage.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    articleFadeImage.Visibility = ViewStates.Gone;
                }
                feedSource.Visibility = ViewStates.Visible;
                sourceBackgroundArea.Visibility = ViewStates.Visible;
                // Each OnCreateView inflates a new button, so this handler is added once per view.
                // On success the button is hidden again on the UI thread.
                articleFetchFullTextButton.Click += delegate
                {
                    Task.Run(async () =>
                    {
                        var updated = await LoadFullText(articleContentArea);
                        if (updated)
                        {
                            Application.SynchronizationContext.Post(_ =>
                            {
                                articleFetchFullTextButton.Visibility = ViewStates.Gone;
                            }, null);
                        }
                    });
                };
                // The fetch button is offered only when no full text is held yet and the item says
                // full text is available.
                if (ArticleContentObjectsFull == null && FullTextAvailable)
                {
                    articleFetchFullTextButton.Visibility = ViewStates.Visible;
                }
                articleFetchFullTextOpenBrowserButton.Click += delegate
                {
                    try
                    {
                        // Any failure is swallowed, such as a link that no installed activity can
                        // open. The tap then does nothing.
                        Android.Net.Uri uri = Android.Net.Uri.Parse(ArticleLink);
                        Intent intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                    catch
                    {

                    }
                };
                articleFetchFullTextOpenBrowserButton.Visibility = ViewStates.Visible;

            }
            else
            {
                // Not loaded, for example after a fetch network error or when the background load
                // has not finished, so only the error message shows.
                errorMessage.Visibility = ViewStates.Visible;
            }

            return root;
        }

        /// <summary>
        /// Rewrites each link tag in NewData to its bare title and records a url span at the
        /// title's position in the combined text. ExistingData is the text already built, so the
        /// block starts at ExistingData.Length. Regex.Replace gives match.Index in the original
        /// NewData, so TotalCharactersRemoved subtracts the tag characters already dropped.
        /// Example: with ExistingData of length 10 and NewData
        /// "ab[url=x]cd[/url]ef[url=y]gh[/url]", the first match (index 2, 15 chars) gives span
        /// 12..14 and removes 13. The second (index 19) gives span 16..18, which is where "gh"
        /// lands in "abcdefgh".
        /// </summary>
        public string ReplaceLinks(string NewData, string ExistingData)
        {
            int TotalCharactersRemoved = 0;

            NewData = EmbeddedURLTag.Replace(NewData, match => {
                string result = "";
                try
                {
                   string url = match.Groups["url"].ToString();
                   string title = match.Groups["title"].ToString();
                   SpanStyles.Add(new SpanStyle("url", ExistingData.Length - TotalCharactersRemoved + match.Index, ExistingData.Length - TotalCharactersRemoved + match.Index + title.Length, url));
                   TotalCharactersRemoved += match.ToString().Length - title.Length;
                   result = title;
                }
                catch
                {
                    // If SpanStyles is null or anything else throws, the tag is left in the text
                    // unchanged.
                    result = match.ToString();
                }
                return result;
            });

            return NewData;
        }

        /// <summary>
        /// Works in two passes. The first joins the blocks into one string and records each block's
        /// range and kind in SpanStyles. The second applies the matching spans. Any exception,
        /// including one from a fragment with no Activity attached, is logged and reported, and
        /// ContentArea keeps its previous text.
        /// </summary>
        public void SetArticleContent(IList<FeedItemContentItemsView> ContentToSet, TextView ContentArea)
        {
            try
            {
                // A 10dp indent converted to pixels, used for side and bottom padding.
                int indent = Utilities.DpsToPixels(10.0, Activity.BaseContext);

                string data = "";
                SpanStyles = new List<SpanStyle>();

                foreach (var content in ContentToSet)
                {
                    // Only the first string of a paragraph block is used. The span covers the text
                    // but not the two trailing newlines.
                    if (content.Tag == "p")
                    {
                        if (content.Data != null)
                        {
                            var NewData = ReplaceLinks(content.Data.First().ToString(), data);
                            SpanStyles.Add(new SpanStyle("p", data.Length, data.Length + NewData.Length));
                            data = data + NewData + "\n\n";
                        }
                    }
                    else if (content.Tag == "blockquote")
                    {
                        // Each quote paragraph is followed by a blank line. The end of -1 stops
                        // after the first of the two final newlines, so "A\n\nB\n\n" (6 chars)
                        // gets a span of 5 that still ends on a paragraph boundary.
                        string quoteText = "";
                        foreach (string quoteParagraph in content.Data)
                        {
                            quoteText = quoteText + quoteParagraph + "\n\n";
                        }
                        quoteText = ReplaceLinks(quoteText, data);
                        SpanStyles.Add(new SpanStyle("blockquote", data.Length, data.Length + quoteText.Length - 1));
                        data = data + quoteText;
                    }
                    else if (content.Tag == "h2")
                    {
                        if (content.Data != null)
                        {
                            var NewData = ReplaceLinks(content.Data.First().ToString(), data);
                            // The +1 takes in the first trailing newline: at offset 20, "Intro"
                            // gives the range 20..26. The h3 range below works out to the text
                            // alone.
                            SpanStyles.Add(new SpanStyle("h2", data.Length, data.Length + NewData.Length + 1));
                            data = data + NewData + "\n\n";
                        }
                    }
                    else if (content.Tag == "h3")
                    {
                        if (content.Data != null)
                        {
                            var NewData = ReplaceLinks(content.Data.First().ToString(), data);
                            SpanStyles.Add(new SpanStyle("h3", data.Length, data.Length - 1 + NewData.Length + 1));
                            data = data + NewData + "\n\n";
                        }
                    }
                    else if (content.Tag == "ul")
                    {
                        // Each item is its own line, and its span includes that newline so the
                        // item forms a whole paragraph. One blank line follows the list.
                        foreach (string listItem in content.Data)
                        {
                            var NewData = ReplaceLinks(listItem, data);
                            SpanStyles.Add(new SpanStyle("ul", data.Length, data.Length + NewData.Length + 1));
                            data = data + NewData + "\n";
                        }
                        data = data + "\n";
                    }
                    else if (content.Tag == "ol")
                    {
                        // Items are numbered from 1, and each number travels with its span as the
                        // index passed to NumberIndentSpan.
                        int count = 1;
                        foreach (string listItem in content.Data)
                        {
                            var NewData = ReplaceLinks(listItem, data);
                            SpanStyles.Add(new SpanStyle("ol", data.Length, data.Length + NewData.Length + 1, count));
                            data = data + NewData + "\n";
                            count++;
                        }
                        data = data + "\n";
                    }

                }
                // Only one trailing newline is dropped, so text ending in "last\n\n" ends in
                // "last\n". The final list item's span still ends at or before the new length.
                if (data != null && data.Length > 0 && data.Substring(data.Length - 1, 1) == "\n")
                {
                    data = data.Substring(0, data.Length - 1);
                }

                var spannableString = new SpannableString(data);

                foreach (var style in SpanStyles)
                {
                    if (style.SpanType == "blockquote")
                    {
                        int chunk = Utilities.DpsToPixels(10.0, Activity.BaseContext);
                        spannableString.SetSpan(new StyleSpan(TypefaceStyle.Italic), style.Start, style.End, 0);
                        // Android requires a span flagged Paragraph to start and end on paragraph
                        // boundaries and throws otherwise. That is why the blockquote and list
                        // ranges end just after a newline.
                        spannableString.SetSpan(new CustomQuoteSpan(TelmezoTheme.Instance.LinkHighlight, chunk, chunk), style.Start, style.End, SpanTypes.Paragraph);
                    }
                    else if (style.SpanType == "h2")
                    {
                        // h2 text is drawn 1.3 times the base size and h3 text 1.1 times, both in
                        // bold.
                        spannableString.SetSpan(new RelativeSizeSpan(1.3f), style.Start, style.End, 0);
                        spannableString.SetSpan(new StyleSpan(TypefaceStyle.Bold), style.Start, style.End, 0);
                    }
                    else if (style.SpanType == "h3")
                    {
                        spannableString.SetSpan(new RelativeSizeSpan(1.1f), style.Start, style.End, 0);
                        spannableString.SetSpan(new StyleSpan(TypefaceStyle.Bold), style.Start, style.End, 0);
                    }
                    else if (style.SpanType == "ul")
                    {
                        int chunk = Utilities.DpsToPixels(10.0, Activity.BaseContext);
                        spannableString.SetSpan(new CustomQuoteSpan(chunk, chunk), style.Start, style.End, SpanTypes.Paragraph);
                        spannableString.SetSpan(new BulletSpan(chunk), style.Start, style.End, 0);
                    }
                    else if (style.SpanType == "ol")
                    {
                        int chunk = Utilities.DpsToPixels(10.0, Activity.BaseContext);
                        spannableString.SetSpan(new CustomQuoteSpan(chunk, chunk), style.Start, style.End, SpanTypes.Paragraph);
                        spannableString.SetSpan(new NumberIndentSpan(chunk, chunk, style.Index), style.Start, style.End, 0);
                    }
                    else if (style.SpanType == "url")
                    {
                        // Each handler captures its own loop variable, so every link opens its own
                        // Url. NewTask is added to the intent, and launch failures are swallowed.
                        CustomURLSpan urlSpan = new CustomURLSpan();
                        urlSpan.Click += delegate (View v)
                        {
                            try
                            {
                                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(style.Url));
                                intent.AddFlags(ActivityFlags.NewTask);
                                StartActivity(intent);
                            }
                            catch
                            {

                            }
                        };
                        // The ExclusiveExclusive flag keeps text inserted at either edge outside
                        // the link.
                        spannableString.SetSpan(urlSpan, style.Start, style.End, SpanTypes.ExclusiveExclusive);
                        spannableString.SetSpan(new ForegroundColorSpan(TelmezoTheme.Instance.LinkHighlight), style.Start, style.End, 0);
                    }
                }

                ContentArea.TextFormatted = spannableString;
                ContentArea.Typeface = Global.GetArticleFontFamilyValue();
                ContentArea.SetPadding(indent, 0, indent, indent);
                ContentArea.SetTextColor(TelmezoTheme.Instance.ArticleContent);
                ContentArea.SetTextSize(Android.Util.ComplexUnitType.Dip, Global.GetArticleFontSizeValue());

                // LinkMovementMethod routes taps on the text to clickable spans, which lets the
                // link spans react.
                ContentArea.Clickable = false;
                ContentArea.MovementMethod = LinkMovementMethod.Instance;
            }
            catch (Exception exception)
            {
                Log.Debug("Telmezo", exception.Message);
                var properties = new Dictionary<string, string> { { "Filename", "ArticleViewPagerFragment.cs" }, { "Where", "SetArticleContent" }, { "Issue", "Setting Content Error" } };
                Crashes.TrackError(exception, properties);
            }
        }

        /// <summary>
        /// The full text is fetched at most once: after a successful fetch, later calls skip the
        /// network. The method returns true whenever full content is held and posts the rendering
        /// to the UI context, because callers run it on thread-pool threads. A null result or a
        /// network error returns false and leaves any current content as it is.
        /// </summary>
        public async Task<bool> LoadFullText(TextView ContentArea)
        {
            if (ArticleContentObjectsFull == null)
            {
                Log.Debug("Telmezo", "Fetching Full Text");
                var FullText = await Service.Instance.FeedItemFullText(CurrentToken, FeedItemID);
                if (FullText != null)
                {
                    Log.Debug("Telmezo", FullText.NetworkError.ToString());
                    if (!FullText.NetworkError)
                    {
                        ArticleContentObjectsFull = FullText.Content;
                    }
                }
            }
            if (ArticleContentObjectsFull != null)
            {
                Log.Debug("Telmezo", "Loading new article content");
                Application.SynchronizationContext.Post(_ =>
                {
                    SetArticleContent(ArticleContentObjectsFull, ContentArea);
                }, null);
                return true;
            }
            return false;

        }

        /// <summary>
        /// An async void method, so callers cannot await it and its exceptions are not returned to
        /// them. The bitmap is kept in articleImage for recycling and for the enlarge dialog, and
        /// the view is updated on the UI context.
        /// </summary>
        public async void LoadImage(string URL, FadeImageView ItemContainer)
        {
            articleImage = await Utilities.GetImageBitmapFromUrl(URL);
            Log.Debug("Telmezo", "Loaded image: " + URL);
            Application.SynchronizationContext.Post(_ =>
            {
                ItemContainer.SetImageBitmap(articleImage, true);
            }, null);
        }

        /// <summary>
        /// Follows the same pattern as LoadImage for the favicon, keeping the bitmap in
        /// feedSourceIconImage so OnSaveInstanceState can recycle it.
        /// </summary>
        public async void LoadIcon(string URL, FadeImageView ItemContainer)
        {
            feedSourceIconImage = await Utilities.GetImageBitmapFromUrl(URL);
            Log.Debug("Telmezo", "Loaded image: " + URL);
            Application.SynchronizationContext.Post(_ =>
            {
                ItemContainer.SetImageBitmap(feedSourceIconImage, true);
            }, null);
        }

    }
}
