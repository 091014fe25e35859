/*
 * Shows the user's categories in one fragment and lets the user add new ones from a toolbar
 * action. The fragment is created only after the auth token is fetched asynchronously, and is then
 * swapped into the layout's Fragment container. The add dialog sends a trimmed, non-blank title to
 * the service on a background task, and asks the fragment to reload on success. Back and the up
 * arrow both return to the category feed manager.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.Content.Res;
using Android.Support.V4.App;

namespace Telmezo.Droid
{
	
	[Activity(Label = "Manage Categories", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Icon = null)]
	public class ManageCategoriesActivity : AppCompatActivity
	{
		public string token { get; set; }
		CategoriesOrderFragment CategoryOrderFrag { get; set; }
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// The inflated menu holds the add-category action handled in OnOptionsItemSelected.
			this.MenuInflater.Inflate(Resource.Menu.manage_categories_menu, menu);
			return base.OnCreateOptionsMenu(menu);
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				BackRefresh();
				return true;
			}
			else if (item.ItemId == Resource.Id.action_add_category)
			{
				// The add action opens the input dialog; the service call happens only when OK is
				// pressed.
				ShowAddCategoryWindow();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			BackRefresh();
		}
		public void BackRefresh()
		{
			Intent ReturnToManageCategoryFeedsIntent = new Intent(this, typeof(ManageCategoryFeedsActivity));
			// ClearTop reaches the manager already below in the task rather than stacking a new
			// copy, and Finish closes this screen.
			ReturnToManageCategoryFeedsIntent.SetFlags(ActivityFlags.ClearTop);
			StartActivity(ReturnToManageCategoryFeedsIntent);
			Finish();
		}

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Create your application here
			SetTheme(TelmezoTheme.Instance.GlobalNonToolbarTheme);
			SetContentView(Resource.Layout.manage_categories);
			SupportActionBar.SetIcon(global::Android.Resource.Color.Transparent);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			// OnCreate is async void, so the code after this await runs later, and
			// CategoryOrderFrag stays null until then.
			token = await Global.GetToken(true);
			CategoryOrderFrag = new CategoriesOrderFragment(token);

			Android.Support.V4.App.FragmentTransaction fragmentTx = this.SupportFragmentManager.BeginTransaction();
			// Replace drops whatever fragment the container held before adding this one.
			fragmentTx.Replace(Resource.Id.Fragment, CategoryOrderFrag);
			fragmentTx.Commit();
		}
		public void ShowAddCategoryWindow() {
			View view = LayoutInflater.From(BaseContext).Inflate(Resource.Layout.add_category_dialog, null);
			EditText title = (EditText)view.FindViewById(Resource.Id.add_category_dialog_title);

			// Built with the support-library dialog on this activity, while the view above is
			// inflated from BaseContext.
			Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
			builder.SetTitle("Add Category");
			builder.SetView(view);

			builder.SetNegativeButton("Cancel", delegate { builder.Dispose(); });

			builder.SetPositiveButton("OK", delegate
			{
				Log.Debug("Telmezo", "Adding Category");
				// A whitespace-only title sends nothing, and the dialog just closes.
				if (!string.IsNullOrEmpty(title.Text.Trim()))
					Task.Run(async () =>
						{
							AddUserCategoryView AddResult = await Service.Instance.AddUserCategory(token, title.Text.Trim());
							if (AddResult.Success)
							{
								Log.Debug("Telmezo", "Category Added");
								// Reloading the fragment makes the newly added category appear in
								// the list.
								CategoryOrderFrag.PopulateUserCategories(true);
								builder.Dispose();
							}
							else
							{
								Log.Debug("Telmezo", "Category Add Failed");
								// Only the first returned error is shown, posted to the UI thread;
								// with none the failure is silent.
								if (AddResult.Errors.Count > 0)
								{
									Application.SynchronizationContext.Post(_ =>
									{
										Toast toast = Toast.MakeText(Application.Context, AddResult.Errors[0].Message, ToastLength.Long);
										toast.View.SetBackgroundResource(Resource.Color.toast);
										toast.Show();
									}, null);
								}
							}
						});
			});
			builder.Show();
		}
	}

}
