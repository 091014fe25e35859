// Part of the Android stand-in: Google Play services sign-in (Android.Gms.*), answered by the device without any Google call.
using System;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Util;

namespace Android.Gms.Common
{
    public partial class SignInButton : Android.Widget.FrameLayout
    {
        public const int SizeWide = 1;
        public SignInButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int StandInSize { get; private set; }
        public void SetSize(int buttonSize) => StandInSize = buttonSize;
    }

    public partial class ConnectionResult : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Common.Apis
{
    public partial interface IResult : Android.Runtime.IJavaObject { }

    public partial class Statuses : Java.Lang.Object, IResult
    {
        public bool IsSuccess { get; internal set; } = true;
        public int StatusCode { get; internal set; }
    }

    public partial class Api : Java.Lang.Object
    {
        internal Api(string name) { Name = name; }
        internal string Name { get; }
    }

    public partial class PendingResult : Java.Lang.Object
    {
        readonly Java.Lang.Object result;
        internal PendingResult(Java.Lang.Object result) { this.result = result; }
        public void SetResultCallback<T>(Action<T> callback) where T : Java.Lang.Object
        {
            if (result is T t) Device.Current.Ui.Enqueue(() => callback(t));
        }
    }

    public partial class GoogleApiClient : Java.Lang.Object
    {
        internal GoogleApiClient() { }
        public bool IsConnected { get; internal set; }

        public partial interface IConnectionCallbacks : Android.Runtime.IJavaObject
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public partial interface IOnConnectionFailedListener : Android.Runtime.IJavaObject
        {
            void OnConnectionFailed(Android.Gms.Common.ConnectionResult result);
        }

        public partial class Builder : Java.Lang.Object
        {
            Action<Bundle> connected;
            bool autoManage;
            public Builder(Context context) { }
            /// <summary>
            /// The activity, clientId and failure callback are ignored, so a failed connection is
            /// never reported. EnableAutoManage only makes Build schedule a successful connect.
            /// </summary>
            public Builder EnableAutoManage(Android.Support.V4.App.FragmentActivity fragmentActivity, int clientId, Action<Android.Gms.Common.ConnectionResult> onConnectionFailed) { autoManage = true; return this; }
            public Builder AddConnectionCallbacks(Action<Bundle> onConnected, Action<int> onConnectionSuspended = null) { connected += onConnected; return this; }
            public Builder AddApi(Api api, Java.Lang.Object options) => this;
            public GoogleApiClient Build()
            {
                var client = new GoogleApiClient();
                if (autoManage)
                {
                    var c = connected;
                    // The connect is queued through Device.Current.Ui.Enqueue and passes a null
                    // hint to every OnConnected callback. Without EnableAutoManage, Build leaves
                    // the client unconnected.
                    Device.Current.Ui.Enqueue(() => { client.IsConnected = true; c?.Invoke(null); });
                }
                return client;
            }
        }
    }
}

namespace Android.Gms.Auth
{
    public static partial class GoogleAuthUtil
    {
    }
}

namespace Android.Gms.Auth.Api
{
    using Android.Gms.Auth.Api.SignIn;
    using Android.Gms.Common.Apis;

    public static partial class Auth
    {
        public static readonly Api GOOGLE_SIGN_IN_API = new Api("Auth.GOOGLE_SIGN_IN_API");
        public static IGoogleSignInApi GoogleSignInApi { get; } = new GoogleSignInApiImpl();
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    using Android.Gms.Common.Apis;

    public partial interface IGoogleSignInApi : Android.Runtime.IJavaObject
    {
        Intent GetSignInIntent(GoogleApiClient client);
        GoogleSignInResult GetSignInResultFromIntent(Intent data);
        PendingResult SignOut(GoogleApiClient client);
    }

    internal sealed class GoogleSignInApiImpl : Java.Lang.Object, IGoogleSignInApi
    {
        public Intent GetSignInIntent(GoogleApiClient client) => new Intent(GoogleSignInResult.SignInAction);
        public GoogleSignInResult GetSignInResultFromIntent(Intent data) => data?.StandInPayload as GoogleSignInResult ?? new GoogleSignInResult(null);
        public PendingResult SignOut(GoogleApiClient client) => new PendingResult(new Statuses());
    }

    public partial class GoogleSignInOptions : Java.Lang.Object
    {
        public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();

        public partial class Builder : Java.Lang.Object
        {
            public Builder(GoogleSignInOptions googleSignInOptions) { }
            public Builder RequestEmail() => this;
            public Builder RequestIdToken(string serverClientId) => this;
            public GoogleSignInOptions Build() => new GoogleSignInOptions();
        }
    }

    public partial class GoogleSignInAccount : Java.Lang.Object
    {
        /// <summary>
        /// Every field comes from the email alone, and IdToken is set even without RequestIdToken.
        /// Google's account carries values issued by its servers and has an ID token only when one
        /// was requested.
        /// </summary>
        internal GoogleSignInAccount(string email) { Email = email; IdToken = "google:" + email; DisplayName = email; Id = email; }
        public string Email { get; }
        public string IdToken { get; }
        public string DisplayName { get; }
        public string Id { get; }
    }

    public partial class GoogleSignInResult : Java.Lang.Object, IResult
    {
        internal const string SignInAction = "com.google.android.gms.auth.GOOGLE_SIGN_IN";

        internal GoogleSignInResult(string email)
        {
            SignInAccount = string.IsNullOrEmpty(email) ? null : new GoogleSignInAccount(email);
            Status = new Statuses { IsSuccess = SignInAccount != null, StatusCode = SignInAccount != null ? 0 : 12501 };
        }

        public bool IsSuccess => SignInAccount != null;
        public GoogleSignInAccount SignInAccount { get; }
        public Statuses Status { get; }
    }
}

namespace Android.Gms.Extensions
{
    public static partial class TasksExtensions { }
}
