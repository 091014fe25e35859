/*
 * Provides the registration form: the register button hides the keyboard and sends the email,
 * password and confirmation to Service.Instance.Register. On success the returned token and expiry
 * are stored, TokenRecentlyChecked is set to true in MemoryCache, and FeedsActivity replaces the
 * hosting activity with no transition animation. Otherwise every error message from the service is
 * listed in a Registration Failed dialog.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using MemoryCache;

using ModernHttpClient;

namespace Telmezo.Droid
{
	public class RegisterFragment : Android.Support.V4.App.Fragment
    {
		Button Registerbutton;
		EditText EmailAddress;
		EditText Password;
		EditText ConfirmPassword;

		public RegisterFragment()
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.RegisterLayout, container, false);

            Registerbutton = rootView.FindViewById<Button>(Resource.Id.RegisterButton);
            EmailAddress = rootView.FindViewById<EditText>(Resource.Id.RegisterUserEmailAddress);
            Password = rootView.FindViewById<EditText>(Resource.Id.RegisterUserPassword);
            ConfirmPassword = rootView.FindViewById<EditText>(Resource.Id.RegisterConfirmUserPassword);

			// Both password fields use the default typeface and are masked.
			Password.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
			Password.TransformationMethod = new PasswordTransformationMethod();
			ConfirmPassword.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
			ConfirmPassword.TransformationMethod = new PasswordTransformationMethod();

			Registerbutton.Click += delegate
            {
				InputMethodManager inputManager = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
				inputManager.HideSoftInputFromWindow(EmailAddress.WindowToken, HideSoftInputFlags.None);

				Register(EmailAddress.Text, Password.Text, ConfirmPassword.Text);
			};

            return rootView;
        }

		public async void Register(string EmailAddress, string Password, string ConfirmPassword)
        {
            // Both passwords are passed to the service as typed; no match check happens here.
            RegisterView registrationresult = await Service.Instance.Register(EmailAddress, Password, ConfirmPassword);

            // Only Success is tested, so the returned token is stored whenever the service reports
            // success.
            if (registrationresult.Success)
            {
                Global.SetToken(registrationresult.Token);
                Global.SetTokenExpireDate(registrationresult.TokenExpireDate);
                if (MemoryCache.Cache.Exists("TokenRecentlyChecked"))
                {
                    MemoryCache.Cache.Remove("TokenRecentlyChecked");
                }
                MemoryCache.Cache.Store("TokenRecentlyChecked", true);

                Intent Feeds = new Intent(this.Activity, typeof(FeedsActivity));
                Feeds.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                this.StartActivity(Feeds);
                this.Activity.OverridePendingTransition(0, 0);
                this.Activity.Finish();
            }
            else
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);

                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                builder.SetTitle("Registration Failed");
                // Each error message is followed by a newline, so errors "A" and "B" give
                // "A\nB\n"; an empty error list gives an empty message.
                String RegistrationErrors = "";
                foreach (Error error in registrationresult.Errors)
                {
                    RegistrationErrors += error.Message + "\n";
                }
                builder.SetMessage(RegistrationErrors);
                builder.SetNegativeButton("OK", CancelClicked);

                builder.Show();
            }
        }

        /// <summary>
        /// Empty handler: OK only closes the dialog.
        /// </summary>
        void CancelClicked(object sender, DialogClickEventArgs e)
        {

        }
    }
}
