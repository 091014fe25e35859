/*
 * Wraps a JSON-over-HTTP web API in one shared client object. Each public request method packs its
 * arguments into a string-keyed dictionary, looks up its endpoint address in a table keyed by an
 * enum of request kinds, and hands both to MakePostRequest. MakePostRequest posts the dictionary
 * as a JSON object. It returns either the response body or, when the call fails or the body is not
 * a JSON object or array, a serialized ResultView that flags a network problem. Each request
 * method then deserializes that string into its own view type with Json.NET. Endpoint addresses
 * are rebuilt from an environment variable on every lookup, and no HTTP client is kept between
 * calls.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Android.Util;
using Android.Net;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using ModernHttpClient;
using System.Net.Http;

namespace Telmezo.Droid {

    /// <summary>
    /// Callers reach the shared instance through Instance, and every request method is an instance
    /// method on it. Each method depends only on its arguments and the current environment, so
    /// calls do not need to happen in any order.
    /// </summary>
    public sealed class Service
    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses its thread-safe default mode, so the
        /// factory runs once, on the first read of Value. Concurrent first calls to Instance
        /// therefore still share one Service.
        /// </summary>
        static readonly Lazy<Service> lazy = new Lazy<Service>(() => new Service());

        public static Service Instance { get { return lazy.Value; } }

        /// <summary>
        /// Read from the process environment on every access and never cached, so a change to
        /// TELMEZO_API_URL takes effect on the next request. Only an unset variable (null) falls
        /// back to the built-in default; a set but empty value is kept as is, because ?? tests for
        /// null only.
        /// </summary>
        string BaseURL { get { return System.Environment.GetEnvironmentVariable("TELMEZO_API_URL") ?? "https://telmezo.example/api"; } }
        
        /// <summary>
        /// Inserted as a path segment between the base address and every operation name, so
        /// changing it moves all endpoints at once.
        /// </summary>
        string Version { get { return "v1"; } }

		/// <summary>
		/// Each member names one server operation, and its exact lowercase spelling is also the
		/// last path segment it maps to in RequestURL. A member without an entry there makes the
		/// request method that uses it throw KeyNotFoundException at the dictionary indexer.
		/// </summary>
		enum RequestType
		{
			authenticate,
            authenticatetoken,
            authenticategooglesignin,
            userfeed,
            userfeeds,
            userfeeditems,
            markuserfeeditemsread,
            userfeeditem,
            markuserfeeditemread,
            markuserfeeditemunread,
            edituserfeedorder,
            mergeuserfeeds,
            removeuserfeeds,
            feedsearch,
            addfeed,
            addexistingfeed,
            featuredfeeds,
            edituserfeed,
            register,
            forgotpassword,
            resetpassword,
            updateanalytics,
            timezones,
            userprofile,
            updateuserprofile,
            splituserfeed,
            usercategories,
            editusercategoryorder,
            addusercategory,
            editusercategory,
            removeusercategories,
            feeditemfulltext,
            deleteaccount,
            savefeeditem,
            removesavedfeeditem,
            savedfeeditems,
            savedfeeditem,
            feedcategories,
            recentlyreadfeeditems,
            recentlyreadfeeditem
		}

        string EndpointURL
        {
            get
            {
                // With the variable set to B, this yields "B/v1", and authenticate then resolves
                // to "B/v1/authenticate". A trailing slash on B is not removed, so "B/" would give
                // "B//v1".
                return BaseURL + "/" + Version;
            } //end get
        } //end EndpointURL

        ConnectivityManager connectivityManager { get; set; }

        /// <summary>
        /// Builds a fresh 40-entry table on every read and re-reads the base address each time, so
        /// every request method builds all 40 strings to use one of them. Dictionary.Add throws
        /// ArgumentException on a repeated key, so a member added twice would break every request,
        /// not only the duplicated one.
        /// </summary>
        Dictionary<RequestType, string> RequestURL
        {
            get
            {
                Dictionary<RequestType, string> RequestList = new Dictionary<RequestType, string>();
                RequestList.Add(RequestType.authenticate, EndpointURL + "/authenticate");
                RequestList.Add(RequestType.authenticatetoken, EndpointURL + "/authenticatetoken");
                RequestList.Add(RequestType.authenticategooglesignin, EndpointURL + "/authenticategooglesignin");
                RequestList.Add(RequestType.userfeed, EndpointURL + "/userfeed");
                RequestList.Add(RequestType.userfeeds, EndpointURL + "/userfeeds");
                RequestList.Add(RequestType.userfeeditems, EndpointURL + "/userfeeditems");
                RequestList.Add(RequestType.markuserfeeditemsread, EndpointURL + "/markuserfeeditemsread");
                RequestList.Add(RequestType.userfeeditem, EndpointURL + "/userfeeditem");
                RequestList.Add(RequestType.markuserfeeditemread, EndpointURL + "/markuserfeeditemread");
                RequestList.Add(RequestType.markuserfeeditemunread, EndpointURL + "/markuserfeeditemunread");
                RequestList.Add(RequestType.edituserfeedorder, EndpointURL + "/edituserfeedorder");
                RequestList.Add(RequestType.mergeuserfeeds, EndpointURL + "/mergeuserfeeds");
                RequestList.Add(RequestType.removeuserfeeds, EndpointURL + "/removeuserfeeds");
                RequestList.Add(RequestType.feedsearch, EndpointURL + "/feedsearch");
                RequestList.Add(RequestType.addfeed, EndpointURL + "/addfeed");
                RequestList.Add(RequestType.addexistingfeed, EndpointURL + "/addexistingfeed");
                RequestList.Add(RequestType.featuredfeeds, EndpointURL + "/featuredfeeds");
                RequestList.Add(RequestType.edituserfeed, EndpointURL + "/edituserfeed");
                RequestList.Add(RequestType.register, EndpointURL + "/register");
                RequestList.Add(RequestType.forgotpassword, EndpointURL + "/forgotpassword");
                RequestList.Add(RequestType.resetpassword, EndpointURL + "/resetpassword");
                RequestList.Add(RequestType.updateanalytics, EndpointURL + "/updateanalytics");
                RequestList.Add(RequestType.timezones, EndpointURL + "/timezones");
                RequestList.Add(RequestType.userprofile, EndpointURL + "/userprofile");
                RequestList.Add(RequestType.updateuserprofile, EndpointURL + "/updateuserprofile");
                RequestList.Add(RequestType.splituserfeed, EndpointURL + "/splituserfeed");
                RequestList.Add(RequestType.usercategories, EndpointURL + "/usercategories");
                RequestList.Add(RequestType.editusercategoryorder, EndpointURL + "/editusercategoryorder");
                RequestList.Add(RequestType.addusercategory, EndpointURL + "/addusercategory");
                RequestList.Add(RequestType.editusercategory, EndpointURL + "/editusercategory");
                RequestList.Add(RequestType.removeusercategories, EndpointURL + "/removeusercategories");
                RequestList.Add(RequestType.feeditemfulltext, EndpointURL + "/feeditemfulltext");
                RequestList.Add(RequestType.deleteaccount, EndpointURL + "/deleteaccount");
                RequestList.Add(RequestType.savefeeditem, EndpointURL + "/savefeeditem");
                RequestList.Add(RequestType.removesavedfeeditem, EndpointURL + "/removesavedfeeditem");
                RequestList.Add(RequestType.savedfeeditems, EndpointURL + "/savedfeeditems");
                RequestList.Add(RequestType.savedfeeditem, EndpointURL + "/savedfeeditem");
                RequestList.Add(RequestType.feedcategories, EndpointURL + "/feedcategories");
                RequestList.Add(RequestType.recentlyreadfeeditems, EndpointURL + "/recentlyreadfeeditems");
                RequestList.Add(RequestType.recentlyreadfeeditem, EndpointURL + "/recentlyreadfeeditem");
                return RequestList;
            } //end Get
        } //end RequestURL

        #region Requests

        /// <summary>
        /// Sends the credentials and three client identification fields as a JSON object with
        /// exactly these five keys. A null argument is not dropped: Json.NET writes dictionary
        /// entries with null values as JSON null.
        /// </summary>
        public async Task<AuthView> Authenticate(string EmailAddress, string Password, string Platform, string Application, string ApplicationVersion)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("EmailAddress", EmailAddress);
            PostData.Add("Password", Password);
            PostData.Add("Platform", Platform);
            PostData.Add("Application", Application);
            PostData.Add("ApplicationVersion", ApplicationVersion);
            AuthView resultObj = null;
            // On any failure MakePostRequest returns a serialized ResultView instead of null. The
            // AuthView built below then holds only whatever parts of that error JSON map onto
            // AuthView's members.
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.authenticate]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<AuthView>(resultJson);
            }
            return resultObj;
        } //end Authenticate

        /// <summary>
        /// Same exchange as Authenticate, with a Token field in place of EmailAddress and Password.
        /// Both methods deserialize into AuthView, so callers handle both results alike.
        /// </summary>
        public async Task<AuthView> AuthenticateToken(string Token, string Platform, string Application, string ApplicationVersion)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("Platform", Platform);
            PostData.Add("Application", Application);
            PostData.Add("ApplicationVersion", ApplicationVersion);
            AuthView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.authenticatetoken]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<AuthView>(resultJson);
            }
            return resultObj;
        } //end AuthenticateToken

        /// <summary>
        /// The body is field-for-field identical to AuthenticateToken's, so the server can tell the
        /// two token kinds apart only by the endpoint URL.
        /// </summary>
        public async Task<AuthView> AuthenticateGoogleSignIn(string Token, string Platform, string Application, string ApplicationVersion)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("Platform", Platform);
            PostData.Add("Application", Application);
            PostData.Add("ApplicationVersion", ApplicationVersion);
            AuthView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.authenticategooglesignin]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<AuthView>(resultJson);
            }
            return resultObj;
        } //end AuthenticateGoogleSignIn

        public async Task<UserFeedView> UserFeed(string Token, Guid UserFeedID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            // Guid.ToString() with no format gives the 36-character hyphenated form (hex groups of
            // 8-4-4-4-12 digits). That is the text the UserFeedID field carries here and in every
            // other method that sends a Guid.
            PostData.Add("UserFeedID", UserFeedID.ToString());
            UserFeedView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.userfeed]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<UserFeedView>(resultJson);
            }
            return resultObj;
        } //end UserFeed

        /// <summary>
        /// The category filter is optional. Both the null and the non-null case send the
        /// UserCategoryID key, so the server always receives the field.
        /// </summary>
        public async Task<UserFeedCollectionView> UserFeeds(string Token, Guid? UserCategoryID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            // A null id leaves this string null, which gives a body such as
            // {"Token":"t","UserCategoryID":null}. A non-null Guid? formats the same way as a
            // plain Guid.
            string UserCategoryIDString = null;
            if (UserCategoryID != null)
            {
                UserCategoryIDString = UserCategoryID.ToString();
            }
            PostData.Add("UserCategoryID", UserCategoryIDString);
            UserFeedCollectionView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.userfeeds]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<UserFeedCollectionView>(resultJson);
            }
            return resultObj;
        } //end UserFeeds

        /// <summary>
        /// Pages through a feed's items. Page goes out as decimal text, so 2 becomes "2". No range
        /// check is made here, so 0 or negative pages reach the server as given.
        /// </summary>
        public async Task<UserFeedItemsView> UserFeedItems(string Token, Guid UserFeedID, int Page)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            PostData.Add("Page", Page.ToString());
            UserFeedItemsView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.userfeeditems]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<UserFeedItemsView>(resultJson);
            }
            return resultObj;
        } //end UserFeedItems

        /// <summary>
        /// Unlike MarkUserFeedItemRead, this takes no item id; the request names only the feed.
        /// </summary>
        public async Task<UserFeedItemsReadView> MarkUserFeedItemsRead(string Token, Guid UserFeedID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            UserFeedItemsReadView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.markuserfeeditemsread]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<UserFeedItemsReadView>(resultJson);
            }
            return resultObj;
        } //end MarkUserFeedItemsRead

        /// <summary>
        /// Fetches one item in the context of a feed. Both ids are required Guids and are always
        /// sent.
        /// </summary>
        public async Task<FeedItemView> UserFeedItem(string Token, Guid UserFeedID, Guid UserFeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            // The item id goes out under the key FeedItemID, not UserFeedItemID. The server reads
            // the wire key, so renaming the parameter must not change this string.
            PostData.Add("FeedItemID", UserFeedItemID.ToString());
            FeedItemView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.userfeeditem]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<FeedItemView>(resultJson);
            }
            return resultObj;
        } //end UserFeedItem

        /// <summary>
        /// Sends the same three fields, under the same keys, as UserFeedItem and
        /// MarkUserFeedItemUnread. The endpoint alone decides whether the item is fetched, marked
        /// read or marked unread.
        /// </summary>
        public async Task<FeedItemReadView> MarkUserFeedItemRead(string Token, Guid UserFeedID, Guid UserFeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            PostData.Add("FeedItemID", UserFeedItemID.ToString());
            FeedItemReadView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.markuserfeeditemread]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<FeedItemReadView>(resultJson);
            }
            return resultObj;
        } //end MarkUserFeedItemRead

        public async Task<FeedItemReadView> MarkUserFeedItemUnread(string Token, Guid UserFeedID, Guid UserFeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            PostData.Add("FeedItemID", UserFeedItemID.ToString());
            // Shares FeedItemReadView with MarkUserFeedItemRead, so callers parse both toggle
            // results the same way.
            FeedItemReadView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.markuserfeeditemunread]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<FeedItemReadView>(resultJson);
			}
            return resultObj;
        } //end MarkUserFeedItemUnread

        /// <summary>
        /// The id list is passed through as one caller-built string. Nothing here splits, checks or
        /// formats it, so its delimiter and Guid format are settled between the caller and the
        /// server.
        /// </summary>
        public async Task<UserFeedOrderView> EditUserFeedOrder(string Token, string UserFeedIDListDelimited)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedIDListDelimited", UserFeedIDListDelimited);
            UserFeedOrderView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.edituserfeedorder]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserFeedOrderView>(resultJson);
			}
            return resultObj;
        } //end EditUserFeedOrder

        /// <summary>
        /// Takes the same kind of delimited-list string as EditUserFeedOrder and RemoveUserFeeds.
        /// The three requests differ only in endpoint and result view.
        /// </summary>
        public async Task<UserFeedMergeView> MergeUserFeeds(string Token, string UserFeedIDListDelimited)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedIDListDelimited", UserFeedIDListDelimited);
            UserFeedMergeView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.mergeuserfeeds]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserFeedMergeView>(resultJson);
			}
            return resultObj;
        } //end MergeUserFeeds

        /// <summary>
        /// Each id in the delimited string goes to the server in one request. An empty or null
        /// string is still posted, as "" or JSON null.
        /// </summary>
        public async Task<UserFeedRemoveView> RemoveUserFeeds(string Token, string UserFeedIDListDelimited)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedIDListDelimited", UserFeedIDListDelimited);
            UserFeedRemoveView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.removeuserfeeds]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserFeedRemoveView>(resultJson);
			}
			return resultObj;
        } //end RemoveUserFeeds

        /// <summary>
        /// The search term sits inside the JSON body, not the URL. Json.NET escapes quotes,
        /// backslashes and control characters, so terms such as a"b need no further encoding.
        /// </summary>
        public async Task<SearchFeedCollectionView> FeedSearch(string Token, string SearchTerm)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("SearchTerm", SearchTerm);
            SearchFeedCollectionView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.feedsearch]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<SearchFeedCollectionView>(resultJson);
			}
            return resultObj;
        } //end FeedSearch

        /// <summary>
        /// Category is a free string and is sent unchanged. A null category is posted as JSON null,
        /// not left out.
        /// </summary>
        public async Task<FeaturedFeedCollectionView> FeaturedFeeds(string Token, string Category)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("Category", Category);
            FeaturedFeedCollectionView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.featuredfeeds]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<FeaturedFeedCollectionView>(resultJson);
			}
            return resultObj;
        } //end FeaturedFeeds

        /// <summary>
        /// Token is the only field posted.
        /// </summary>
        public async Task<FeedCategoriesCollectionView> FeedCategories(string Token)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            FeedCategoriesCollectionView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.feedcategories]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<FeedCategoriesCollectionView>(resultJson);
            }
            return resultObj;
        } //end FeedCategories

        /// <summary>
        /// Title, Color and the optional category are posted together in one request. Title and
        /// Color are sent unchanged, so a null title becomes JSON null.
        /// </summary>
        public async Task<UserFeedEditView> EditFeed(string Token, Guid UserFeedID, string Title, string Color, Guid? UserCategoryID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            PostData.Add("Title", Title);
            PostData.Add("Color", Color);
            // Same null handling as UserFeeds: a missing category still sends the UserCategoryID
            // key, with a null value.
            string UserCategoryIDString = null;
            if (UserCategoryID != null)
            {
                UserCategoryIDString = UserCategoryID.ToString();
            }
            PostData.Add("UserCategoryID", UserCategoryIDString);

            UserFeedEditView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.edituserfeed]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserFeedEditView>(resultJson);
			}
            return resultObj;
        } //end EditFeed

        /// <summary>
        /// Subscribes by feed address. The URL travels as a JSON string value, so no URL encoding
        /// is applied to it.
        /// </summary>
        public async Task<AddFeedView> AddFeed(string Token, string FeedURL, bool DoSimilarityCheck, Guid? UserCategoryID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FeedURL", FeedURL);
            // bool.ToString() yields "True" or "False" with a capital first letter, sent as a JSON
            // string rather than a JSON boolean; passing true gives "DoSimilarityCheck":"True".
            PostData.Add("DoSimilarityCheck", DoSimilarityCheck.ToString());
            string UserCategoryIDString = null;
            if (UserCategoryID != null)
            {
                UserCategoryIDString = UserCategoryID.ToString();
            }
            PostData.Add("UserCategoryID", UserCategoryIDString);

            AddFeedView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.addfeed]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<AddFeedView>(resultJson);
			}
            return resultObj;
        } //end AddFeed

        /// <summary>
        /// Returns the same AddFeedView as AddFeed but names the feed by FeedID instead of by URL,
        /// and sends no DoSimilarityCheck field.
        /// </summary>
        public async Task<AddFeedView> AddExistingFeed(string Token, Guid FeedID, Guid? UserCategoryID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FeedID", FeedID.ToString());
            string UserCategoryIDString = null;
            if (UserCategoryID != null)
            {
                UserCategoryIDString = UserCategoryID.ToString();
            }
            PostData.Add("UserCategoryID", UserCategoryIDString);

            AddFeedView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.addexistingfeed]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<AddFeedView>(resultJson);
			}
            return resultObj;
        } //end AddExistingFeed

        /// <summary>
        /// Posts both password fields exactly as given. Nothing here compares them, so a mismatch
        /// is reported only through whatever RegisterView the server returns. No Token is sent.
        /// </summary>
        public async Task<RegisterView> Register(string EmailAddress, string Password, string ConfirmPassword)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("EmailAddress", EmailAddress);
            PostData.Add("Password", Password);
            PostData.Add("ConfirmPassword", ConfirmPassword);
            RegisterView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.register]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<RegisterView>(resultJson);
			}
            return resultObj;
        } //end Register

        /// <summary>
        /// Posts only EmailAddress, with no Token, so this works before any sign-in.
        /// </summary>
        public async Task<ForgotPasswordView> ForgotPassword(string EmailAddress)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("EmailAddress", EmailAddress);
            ForgotPasswordView resultObj = null;
            string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.forgotpassword]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<ForgotPasswordView>(resultJson);
            }
            return resultObj;
        } //end ForgotPassword

        /// <summary>
        /// Uses a ResetToken field in place of the Token field that most other requests send. Both
        /// password fields are posted unchanged.
        /// </summary>
        public async Task<ResetPasswordView> ResetPassword(string ResetToken, string NewPassword, string ConfirmPassword)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("ResetToken", ResetToken);
            PostData.Add("NewPassword", NewPassword);
            PostData.Add("ConfirmPassword", ConfirmPassword);
            ResetPasswordView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.resetpassword]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<ResetPasswordView>(resultJson);
			}
            return resultObj;
        } //end ResetPassword

        /// <summary>
        /// AppVersion is a caller-supplied string sent alongside the token.
        /// </summary>
        public async Task<AnalyticsView> UpdateAnalytics(string Token, string AppVersion)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("AppVersion", AppVersion);
            AnalyticsView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.updateanalytics]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<AnalyticsView>(resultJson);
			}
            return resultObj;
        } //end UpdateAnalytics

        /// <summary>
        /// Posts an empty dictionary, so the request body is exactly {} and no token is involved.
        /// </summary>
        public async Task<TimezoneCollectionView> Timezones()
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            TimezoneCollectionView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.timezones]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<TimezoneCollectionView>(resultJson);
			}
            return resultObj;
        } //end Timezones

        /// <summary>
        /// Token is the only field. The result comes back as UserProfileResultView, a different
        /// type from the one UpdateUserProfile returns.
        /// </summary>
        public async Task<UserProfileResultView> UserProfile(string Token)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            UserProfileResultView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.userprofile]);
            if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserProfileResultView>(resultJson);
			}
            return resultObj;
        } //end UserProfile

        /// <summary>
        /// Sends nine fields in one request. Timezone, DateFormat and TimeFormat are sent as given,
        /// so values from Timezones or elsewhere pass through unchanged.
        /// </summary>
        public async Task<UserProfileUpdateResultView> UpdateUserProfile(string Token, string FirstName, string LastName, string Timezone, bool ReceiveNews, bool StickyFulltext, bool HideReadArticles, string DateFormat, string TimeFormat)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FirstName", FirstName);
            PostData.Add("LastName", LastName);
            PostData.Add("Timezone", Timezone);
            // The three flags become "True"/"False" strings in the same way as DoSimilarityCheck
            // in AddFeed.
            PostData.Add("ReceiveNews", ReceiveNews.ToString());
            PostData.Add("StickyFulltext", StickyFulltext.ToString());
            PostData.Add("HideReadArticles", HideReadArticles.ToString());
            PostData.Add("DateFormat", DateFormat);
            PostData.Add("TimeFormat", TimeFormat);

            UserProfileUpdateResultView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.updateuserprofile]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserProfileUpdateResultView>(resultJson);
			}
            return resultObj;
        } //end UpdateUserProfile

        /// <summary>
        /// Needs only the feed id; the result arrives as UserFeedSplitView.
        /// </summary>
        public async Task<UserFeedSplitView> SplitUserFeed(string Token, Guid UserFeedID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserFeedID", UserFeedID.ToString());
            UserFeedSplitView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.splituserfeed]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserFeedSplitView>(resultJson);
			}
            return resultObj;
        } //end SplitUserFeed

        /// <summary>
        /// Token is the only field. The resulting collection is the source of the ids that the
        /// category order and removal requests expect.
        /// </summary>
        public async Task<UserCategoryCollectionView> UserCategories(string Token)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            UserCategoryCollectionView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.usercategories]);
            if (resultJson != null)
            {
                resultObj = JsonConvert.DeserializeObject<UserCategoryCollectionView>(resultJson);
            }
            return resultObj;
        } //end UserCategories

        /// <summary>
        /// Same pass-through contract as EditUserFeedOrder, applied to categories. The delimited
        /// string is sent untouched.
        /// </summary>
        public async Task<UserCategoryOrderView> EditUserCategoryOrder(string Token, string UserCategoryIDListDelimited)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserCategoryIDListDelimited", UserCategoryIDListDelimited);
            UserCategoryOrderView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.editusercategoryorder]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<UserCategoryOrderView>(resultJson);
			}
            return resultObj;
        } //end EditUserCategoryOrder

        /// <summary>
        /// Only a title is sent; the new category's id comes back in AddUserCategoryView, not from
        /// this client.
        /// </summary>
        public async Task<AddUserCategoryView> AddUserCategory(string Token, string Title)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("Title", Title);
            AddUserCategoryView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.addusercategory]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<AddUserCategoryView>(resultJson);
			}
            return resultObj;
        } //end AddUserCategory

        /// <summary>
        /// Renames one category, which is identified by a required Guid.
        /// </summary>
        public async Task<EditUserCategoryView> EditUserCategory(string Token, Guid UserCategoryID, string Title)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserCategoryID", UserCategoryID.ToString());
            PostData.Add("Title", Title);
            EditUserCategoryView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.editusercategory]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<EditUserCategoryView>(resultJson);
			}
            return resultObj;
        } //end EditUserCategory

        /// <summary>
        /// Takes the delimited category-id list as one string and posts it unchanged.
        /// </summary>
        public async Task<RemoveUserCategoryView> RemoveUserCategories(string Token, string UserCategoryIDListDelimited)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("UserCategoryIDListDelimited", UserCategoryIDListDelimited);
            RemoveUserCategoryView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.removeusercategories]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<RemoveUserCategoryView>(resultJson);
			}
            return resultObj;
        } //end RemoveUserCategories

        /// <summary>
        /// Names the item by FeedItemID alone, without the UserFeedID that UserFeedItem also sends.
        /// </summary>
        public async Task<FeedItemFullTextView> FeedItemFullText(string Token, Guid FeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FeedItemID", FeedItemID.ToString());
            FeedItemFullTextView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.feeditemfulltext]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<FeedItemFullTextView>(resultJson);
			}
            return resultObj;
        } //end FeedItemFullText

        /// <summary>
        /// Sends the password along with the token. A null Reason is posted as JSON null rather
        /// than omitted.
        /// </summary>
        public async Task<DeleteAccountView> DeleteAccount(string Token, string Password, string Reason)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("Password", Password);
            PostData.Add("Reason", Reason);
            DeleteAccountView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.deleteaccount]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<DeleteAccountView>(resultJson);
			}
			return resultObj;
        } //end DeleteAccount

        /// <summary>
        /// Adds an item to the saved list, identified by FeedItemID alone.
        /// </summary>
        public async Task<SaveFeedItemView> SaveFeedItem(string Token, Guid FeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FeedItemID", FeedItemID.ToString());
			SaveFeedItemView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.savefeeditem]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<SaveFeedItemView>(resultJson);
			}
            return resultObj;
        } //end SaveFeedItem

        /// <summary>
        /// Reverse of SaveFeedItem, with the same two fields.
        /// </summary>
        public async Task<RemoveSavedFeedItemView> RemoveSavedFeedItem(string Token, Guid FeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FeedItemID", FeedItemID.ToString());
			RemoveSavedFeedItemView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.removesavedfeeditem]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<RemoveSavedFeedItemView>(resultJson);
			}
			return resultObj;
        } //end RemoveSavedFeedItem

        /// <summary>
        /// Paged like UserFeedItems, but across all saved items rather than within one feed, so no
        /// feed id is sent.
        /// </summary>
        public async Task<SavedFeedItemsView> SavedFeedItems(string Token, int Page)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("Page", Page.ToString());
            SavedFeedItemsView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.savedfeeditems]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<SavedFeedItemsView>(resultJson);
			}
			return resultObj;
        } //end SavedFeedItems

        /// <summary>
        /// Deserializes into FeedItemView, the same type UserFeedItem and RecentlyReadFeedItem
        /// return, so one item display can serve all three sources.
        /// </summary>
        public async Task<FeedItemView> SavedFeedItem(string Token, Guid FeedItemID)
        {
            Dictionary<string, string> PostData = new Dictionary<string, string>();
            PostData.Add("Token", Token);
            PostData.Add("FeedItemID", FeedItemID.ToString());
			FeedItemView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.savedfeeditem]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<FeedItemView>(resultJson);
			}
			return resultObj;
        } //end SavedFeedItem
        
		/// <summary>
		/// Same fields and result type as SavedFeedItem; only the endpoint differs.
		/// </summary>
		public async Task<FeedItemView> RecentlyReadFeedItem(string Token, Guid FeedItemID)
		{
			Dictionary<string, string> PostData = new Dictionary<string, string>();
			PostData.Add("Token", Token);
			PostData.Add("FeedItemID", FeedItemID.ToString());
			FeedItemView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.recentlyreadfeeditem]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<FeedItemView>(resultJson);
			}
			return resultObj;
		} //end RecentlyReadFeedItem

		/// <summary>
		/// Paged list of recently read items. Page is formatted as decimal text, as in
		/// SavedFeedItems.
		/// </summary>
		public async Task<RecentlyReadFeedItemsView> RecentlyReadFeedItems(string Token, int Page)
		{
			Dictionary<string, string> PostData = new Dictionary<string, string>();
			PostData.Add("Token", Token);
			PostData.Add("Page", Page.ToString());
			RecentlyReadFeedItemsView resultObj = null;
			string resultJson = await MakePostRequest(PostData, RequestURL[RequestType.recentlyreadfeeditems]);
			if (resultJson != null)
			{
				resultObj = JsonConvert.DeserializeObject<RecentlyReadFeedItemsView>(resultJson);
			}
			return resultObj;
		} //end RecentlyReadFeedItems

		#endregion Requests

		#region HelperFunctions

		/// <summary>
		/// Posts PostData as a UTF-8 JSON object to PostURL and returns the body as text. The
		/// return value is never null, because every failure path ends in a serialized ResultView.
		/// The request methods above therefore always get a string to deserialize.
		/// </summary>
		public async Task<string> MakePostRequest(Dictionary<string, string> PostData, string PostURL)
        {
            // A new HttpClient on ModernHttpClient's NativeMessageHandler is created and disposed
            // for each call, so no default headers or client state carry over between requests.
            using (var client = new HttpClient(new NativeMessageHandler()))
            {
                string resultJson = null;
                // Any exception from serializing, posting or reading the body is swallowed,
                // including timeouts and name-resolution failures. resultJson then stays null, and
                // only the online check below tells the outcomes apart.
                try
                {
                    // A Dictionary<string,string> serializes as a flat JSON object, such as
                    // {"Token":"t","Page":"2"}; every value is a string or null.
                    var postBody = JsonConvert.SerializeObject(PostData);
                    using (var response = await client.PostAsync(PostURL, new StringContent(postBody, Encoding.UTF8, "application/json")))
                    {
                        // Only 2xx statuses are read. For any other status the body is discarded,
                        // even when it is JSON, so resultJson stays null and control goes to the
                        // error branch below.
                        if (response.IsSuccessStatusCode)
                        {
                            // .Result blocks until the body has been read instead of awaiting it.
                            // An exception it raises still lands in the catch below.
                            resultJson = response.Content.ReadAsStringAsync().Result;
                        } //end if response is success
                    } //end using
                } //end try
                catch
                {
                    //do Nothing
                } //end catch
                // Null, empty, scalar and malformed bodies all end up here. Exactly one flag
                // becomes true: NetworkUnavailable when Global.IsOnline() returns false, and
                // NetworkError otherwise. A reachable server that answers with a non-2xx status or
                // a bad body is therefore reported as NetworkError.
                if (!IsValidJson(resultJson))
                {
                    ResultView NetworkErrorResult = new ResultView();
                    // Both flags are set to false first, so the serialized result never carries
                    // both as true.
                    NetworkErrorResult.NetworkError = false;
                    NetworkErrorResult.NetworkUnavailable = false;
                    if (!Global.IsOnline())
                    {
                        NetworkErrorResult.NetworkUnavailable = true;
                    }
                    else
                    {
                        NetworkErrorResult.NetworkError = true;
                    }
                    // The error object is serialized so that callers go through one deserialize
                    // path for success and failure alike.
                    return JsonConvert.SerializeObject(NetworkErrorResult);
                } //end if result json is not valid
                // The body is returned untrimmed; IsValidJson trimmed only its own copy of the
                // reference.
                return resultJson;
            } //end using
        } //end MakePostRequest

        /// <summary>
        /// Accepts only a JSON object or array. The bracket test rejects scalars such as 42, true
        /// or "text" without parsing them. JToken.Parse then rejects malformed text: "{bad}" passes
        /// the bracket test but fails the parse.
        /// </summary>
        static bool IsValidJson(string strInput)
        {
            // Null and "" are rejected first. This is the path taken when MakePostRequest caught
            // an exception or got a non-2xx status.
            if (string.IsNullOrEmpty(strInput))
            {
                return false;
            }
            // Trimming lets surrounding whitespace through, so "  [1,2] \n" passes the bracket
            // test. The reassignment changes only this method's local parameter.
            strInput = strInput.Trim();
            // Start and end characters must match in kind, so "{...]" is rejected here without a
            // parse.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                // The parsed token is discarded; only whether parsing succeeds matters, and any
                // exception maps to false.
                try
                {
                    JToken.Parse(strInput);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        #endregion HelperFunctions
    }
}
