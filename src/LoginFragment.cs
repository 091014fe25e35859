/*
 * Provides the sign-in screen: email and password login, Google sign-in, and a password reset
 * request, each sent through Service.Instance. OnCreateView looks up the views, wires the buttons
 * and builds the Google API client and a progress dialog, so it has to run before any handler
 * fires. Google sign-in launches an intent whose result comes back through OnActivityResult to
 * HandleGoogleSignInResult. Both successful sign-in paths store the token and its expiry, record
 * analytics, set TokenRecentlyChecked to true in MemoryCache, then open FeedsActivity and finish
 * the hosting activity; failures show a Login Failed dialog.
 */
using System;
using Android.Content;

using Android.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Gms.Common.Apis;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Auth.Api;
using ModernHttpClient;
using Android.Text.Method;
using Android.Gms.Auth;
using Android.Support.V4.App;
using Android.Util;

namespace Telmezo.Droid
{
	public class LoginFragment : Android.Support.V4.App.Fragment
	{
        Button LoginButton;
        EditText EmailAddress;
        EditText Password;
        TextView RegisterText;
        TextView ForgotPasswordText;
        GoogleApiClient mGoogleApiClient;
        private ProgressDialog SignInProgress;
        /// <summary>
        /// Request code for the Google sign-in intent; OnActivityResult handles only results that
        /// carry it.
        /// </summary>
        private static int RC_SIGN_IN = 9001;

        public LoginFragment()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.LoginLayout, container, false);

            LoginButton = rootView.FindViewById<Button>(Resource.Id.LoginButton);
            EmailAddress = rootView.FindViewById<EditText>(Resource.Id.UserEmailAddress);
            Password = rootView.FindViewById<EditText>(Resource.Id.UserPassword);
            RegisterText = rootView.FindViewById<TextView>(Resource.Id.RegisterText);
            ForgotPasswordText = rootView.FindViewById<TextView>(Resource.Id.ForgotPasswordText);

            // Keeps the password field in the default typeface and masks its characters with the
            // transformation method.
            Password.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
            Password.TransformationMethod = new PasswordTransformationMethod();

            LoginButton.Click += delegate
            {
                // Hides the soft keyboard through the email field's window token before the login
                // request starts.
                InputMethodManager inputManager = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(EmailAddress.WindowToken, HideSoftInputFlags.None);

                Login(EmailAddress.Text, Password.Text);
            };

            // Switches the hosting activity's pager to page 1 with animation; the cast requires
            // this fragment to be hosted by StartActivity.
            RegisterText.Click += delegate
            {
                ((StartActivity)this.Activity).Pager.SetCurrentItem(1,true);
            };
            RegisterText.Visibility = ViewStates.Gone; //When a user wants to register, they have to go into the browser.

            ForgotPasswordText.Click += delegate
            {
                OpenPasswordResetDialog();
            };

            // If Google sign-in setup throws, mGoogleApiClient stays null and the Google button
            // only tells the user that Google sign-in is unavailable.
            try
            {
                SignInButton GoogleSignInButton = rootView.FindViewById<SignInButton>(Resource.Id.GoogleSignInButton);
                GoogleSignInButton.SetSize(SignInButton.SizeWide); //Make the sign in button properly sized.
                // Requests the account email and an ID token for Global.GoogleAPIServerClientID;
                // that ID token is what HandleGoogleSignInResult sends to the service.
                GoogleSignInOptions gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn).RequestEmail().RequestIdToken(Global.GoogleAPIServerClientID).Build();
                // EnableAutoManage binds the client to the activity's lifecycle under client ID 0,
                // with failures routed to OnConnectionFailed and connection to OnConnected.
                mGoogleApiClient = new GoogleApiClient.Builder(this.Activity).EnableAutoManage(this.Activity, 0, OnConnectionFailed).AddConnectionCallbacks(OnConnected).AddApi(Auth.GOOGLE_SIGN_IN_API, gso).Build();

                GoogleSignInButton.Click += delegate
                {
                    GoogleSignIn();
                };
            }
            catch (Exception)
            {
                //Error setting up sign in.
                rootView.FindViewById<SignInButton>(Resource.Id.GoogleSignInButton).Click += delegate
                {
                    Toast.MakeText(this.Activity, "Google sign-in is not available.", ToastLength.Long).Show();
                };
            }

            // Created once here, so GoogleSignIn and HandleGoogleSignInResult show and dismiss the
            // same dialog.
            SignInProgress = new ProgressDialog(this.Activity);
            SignInProgress.SetTitle("Please Wait");
            SignInProgress.SetMessage("Signing In...");

            return rootView;
        }

        /// <summary>
        /// Runs when the Google client connects; the sign-out result callback is empty, so its
        /// outcome is ignored.
        /// </summary>
        public void OnConnected(Bundle connectionHint)
        {
            //So Google-SignIn doesn't automatically kick the user out of their account.
            Auth.GoogleSignInApi.SignOut(mGoogleApiClient).SetResultCallback<Statuses>((result) =>
            {
            });
        }

        /// <summary>
        /// The progress dialog shown here is dismissed on each branch of HandleGoogleSignInResult,
        /// including a cancelled or failed sign-in.
        /// </summary>
        private void GoogleSignIn()
        {
            SignInProgress.Show();

            Intent signInIntent = Auth.GoogleSignInApi.GetSignInIntent(mGoogleApiClient);
            StartActivityForResult(signInIntent, RC_SIGN_IN);
        }

        /// <summary>
        /// Exchanges the Google ID token with the service, sending the platform "Android", the app
        /// name and the installed package's version name; the returned token is kept only when
        /// there was no network error and the service reports success.
        /// </summary>
        private async void HandleGoogleSignInResult(GoogleSignInResult result)
        {
            if (result.IsSuccess)
            {
                GoogleSignInAccount acct = result.SignInAccount;
                AuthView authresult = await Service.Instance.AuthenticateGoogleSignIn(acct.IdToken, "Android", "Telmezo", Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName);
                if (!authresult.NetworkError && authresult.Success)
                {
                    Global.SetToken(authresult.Token);
                    Global.SetTokenExpireDate(authresult.TokenExpireDate);
                    GlobalApplication.RecordAnalytics(authresult.Token);
                    // Removes any earlier TokenRecentlyChecked entry before storing true under
                    // that key.
                    if (MemoryCache.Cache.Exists("TokenRecentlyChecked"))
                    {
                        MemoryCache.Cache.Remove("TokenRecentlyChecked");
                    }
                    MemoryCache.Cache.Store("TokenRecentlyChecked", true);

                    SignInProgress.Dismiss();
                    Intent Feeds = new Intent(this.Activity, typeof(FeedsActivity));
                    // NewTask with ClearTop, plus Finish on this activity, leaves FeedsActivity
                    // without the login screen behind it, and OverridePendingTransition(0, 0)
                    // switches screens without animation.
                    Feeds.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    this.StartActivity(Feeds);
                    this.Activity.OverridePendingTransition(0, 0);
                    this.Activity.Finish();
                }
                else
                {
                    SignInProgress.Dismiss();
                    AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);

                    builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                    builder.SetTitle("Login Failed");
                    builder.SetMessage("Please check your login details.");
                    builder.SetNegativeButton("OK", CancelClicked);

                    builder.Show();
                }
            }
            else
            {
                SignInProgress.Dismiss();
            }
        }

        /// <summary>
        /// Results with any other request code go only to the base class.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data); //This is required.
            if (requestCode == RC_SIGN_IN)
            {
                GoogleSignInResult result = Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                HandleGoogleSignInResult(result);
            }
        }

        /// <summary>
        /// Connection failures of the auto-managed client are ignored here.
        /// </summary>
        public void OnConnectionFailed(ConnectionResult result)
        {

        }

        /// <summary>
        /// The email field is read when Request Reset is clicked; blank or whitespace-only input
        /// closes the dialog without a request, while other input is sent untrimmed.
        /// </summary>
        public void OpenPasswordResetDialog()
        {
            View inputView = LayoutInflater.From(this.Activity).Inflate(Resource.Layout.PasswordReset, null);

            AlertDialog.Builder builder = new AlertDialog.Builder(Context);

            builder.SetTitle("Password Reset");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", delegate (object b, DialogClickEventArgs c)
            {
                builder.Dispose(); //Cancel was clicked. Hide window.
            });
            builder.SetPositiveButton("Request Reset", delegate (object b, DialogClickEventArgs c)
            {
                EditText EmailAddress = (EditText)inputView.FindViewById(Resource.Id.ResetPasswordUserEmailAddress);
                builder.Dispose();
                if (EmailAddress.Text.Trim() != "")
                {
                    InitiatePasswordReset(EmailAddress.Text);
                }
            });
            builder.Show();
        }

        /// <summary>
        /// The "Email Sent" message is shown unless the request fails to reach the service or the
        /// service returns errors.
        /// </summary>
        public async void InitiatePasswordReset(string EmailAddress)
        {
            ForgotPasswordView result = await Service.Instance.ForgotPassword(EmailAddress);
            bool sent = !result.NetworkError && !result.NetworkUnavailable && result.Errors.Count == 0;

            // Uses the fragment's Context, so the result dialog needs the fragment still attached
            // when the reply arrives.
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);

            builder.SetTitle(sent ? "Email Sent" : "Password Reset Failed");
            builder.SetMessage(sent ? "An email has been sent to the email address you provided with a link to reset your password.\n\nPlease follow the link in the message to set your new password." : "The password reset could not be requested. Please check the email address and your network connection, and try again.");
            builder.SetPositiveButton("OK", delegate (object b, DialogClickEventArgs c)
            {
                builder.Dispose();
            });
            builder.Show();
        }

        /// <summary>
        /// Follows the same success path as HandleGoogleSignInResult but without the progress
        /// dialog; email and password are sent as entered, with the platform, app name and version
        /// name.
        /// </summary>
        public async void Login(string EmailAddress, string Password)
        {
            AuthView result = await Service.Instance.Authenticate(EmailAddress, Password, "Android", "Telmezo", Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName);

            if (!result.NetworkError && result.Success)
            {
                Global.SetToken(result.Token);
                Global.SetTokenExpireDate(result.TokenExpireDate);
                GlobalApplication.RecordAnalytics(result.Token);
                if (MemoryCache.Cache.Exists("TokenRecentlyChecked"))
                {
                    MemoryCache.Cache.Remove("TokenRecentlyChecked");
                }
                MemoryCache.Cache.Store("TokenRecentlyChecked", true);

                Intent Feeds = new Intent(this.Activity, typeof(FeedsActivity));
                Feeds.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                this.StartActivity(Feeds);
                this.Activity.OverridePendingTransition(0,0);
				this.Activity.Finish();
            }
            else
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);

                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                builder.SetTitle("Login Failed");
                builder.SetMessage("Please check your login details.");
                builder.SetNegativeButton("OK", CancelClicked);

                builder.Show();
            }
        }

        /// <summary>
        /// Empty handler: the OK button only closes the Login Failed dialog.
        /// </summary>
        void CancelClicked(object sender, DialogClickEventArgs e)
        {
            
        }
	}
}
