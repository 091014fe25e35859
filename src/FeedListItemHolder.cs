/*
 * Holds one feed row of the outer list: a coloured title bar with an options button, above a
 * horizontal strip of article cards. The constructor fixes sizes and styling once.
 * BindDataWithViewHolder attaches the row item's own cards adapter, restores its saved scroll
 * position and installs a scroll listener that asks the row item for the next page. The adapter
 * lives on the row item, so cards already loaded survive the holder being reused for other rows.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.App;

namespace Telmezo.Droid
{
	public class FeedListItemHolder : RecyclerView.ViewHolder
	{
		private TextView Title {get; set;}

		private ImageButton OptionsButton{get; set;}
		private LinearLayout TitleContainer {get;set;}

		Activity context;
		private LinearLayout MainContainer;
		public FeedsListCardsAdapter adapter;
		private LinearLayoutManager mLayoutManager;
		public FeedsListCardsRecyclerView mRecyclerView;
		public ImageButton ProcessingButton {get;set;}
		public ProgressBar LoadingBar {get;set;}

		public FeedListItemHolder(View itemView, string token, Activity context) : base(itemView)
		{
			this.context = context;
			MainContainer = itemView.FindViewById<LinearLayout>(Resource.Id.MainContainer);
			TitleContainer = itemView.FindViewById<LinearLayout>(Resource.Id.TitleContainer);
			Title = itemView.FindViewById<TextView>(Resource.Id.Title);
			OptionsButton = itemView.FindViewById<ImageButton>(Resource.Id.OptionsButton);
			LoadingBar = itemView.FindViewById<ProgressBar>(Resource.Id.LoadingBar);
			ProcessingButton = itemView.FindViewById<ImageButton>(Resource.Id.ProcessingButton);
			mRecyclerView = itemView.FindViewById<FeedsListCardsRecyclerView>(Resource.Id.recycler_view_card_row);
			// Nested scrolling is turned off so the horizontal strip does not join in nested
			// scrolling with the outer list.
			mRecyclerView.NestedScrollingEnabled = false;


			TitleContainer.SetBackgroundColor(TelmezoTheme.Instance.FeedRowTitleBackground);
			Title.SetTextColor(TelmezoTheme.Instance.FeedRowTitle);
			LoadingBar.IndeterminateDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);

			LoadingBar.Visibility = ViewStates.Gone;
			ProcessingButton.Visibility = ViewStates.Gone;

			// With no item animator, card insertions and removals appear without animation.
			mRecyclerView.SetItemAnimator(null);

			mLayoutManager = new LinearLayoutManager(context, LinearLayoutManager.Horizontal, false);
			mRecyclerView.SetLayoutManager(mLayoutManager);

			// Row height in dp: with images, the 40 dp title bar plus the 190 dp strip fill 230 dp
			// exactly. With images off the row shrinks to 135.
			int DpHeight = 230;
			if (!Global.GetImagesDisplay())
			{
				DpHeight = 135;
			}

			Title.TextSize = Utilities.TextSize("verylarge");
			Title.SetTypeface(Android.Graphics.Typeface.DefaultBold, Android.Graphics.TypefaceStyle.Bold);

			//Overall Container 
			var lp1 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
												Utilities.DpsToPixels(DpHeight, true, context));
			MainContainer.LayoutParameters = lp1;

			//Title bar Params
			var lp2 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
												Utilities.DpsToPixels(40, true, context));
			TitleContainer.SetPadding(Utilities.DpsToPixels(10, true, context), 0, 0, 0);
			TitleContainer.LayoutParameters = lp2;

			//Recyclerview Params
			var lp3 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
												Utilities.DpsToPixels(190, true, context));
			lp3.LeftMargin = Utilities.DpsToPixels(5, true, context);
			mRecyclerView.LayoutParameters = lp3;

			//Set On Click Handlers
			ProcessingButton.Click += delegate{

				OpenFeedInformationDialog();

			};				
		}

		public void OpenFeedInformationDialog()
		{
			AlertDialog.Builder alert = new AlertDialog.Builder(context);
			alert.SetTitle("Feed is Processing");

			alert.SetMessage("If you recently added this feed, it will take a few minutes to complete processing. Please refresh to see any updates.");
			alert.SetPositiveButton("OK", (senderAlert, args) =>
				{
					alert.Dispose();
				});

			alert.Show();
		}

		public void BindDataWithViewHolder(FeedListRowItem itemData)
		{
			Android.Util.Log.Debug("Telmezo", "BINDING DATA");
			Title.Text = itemData.Title;

			// A new options listener each bind carries this row's feed ID and data, which are used
			// to mark its articles read.
			OptionsButton.SetOnClickListener(new FeedListOptionsButtonClick(itemData, context, itemData.token, OptionsButton, itemData.ID));

			try
			{
				// An empty colour or the value #222222 leaves the title bar's current background
				// as it is. A colour string that ParseColor rejects is ignored by the catch.
				if (!string.IsNullOrEmpty(itemData.FeedColor) && itemData.FeedColor != "#222222")
				{
					TitleContainer.SetBackgroundColor(Color.ParseColor(itemData.FeedColor));
				}
			}
			catch { }

			// The cards adapter is created once per row item and kept on it, so rebinding the row
			// reuses its loaded cards and paging state.
			if (itemData.adapter == null)
			{
				itemData.adapter = new FeedsListCardsAdapter(context, itemData.token);
			}
			this.adapter = itemData.adapter;

			mRecyclerView.SetAdapter(this.adapter);

			//Restore state
			if (itemData.ScrollState != null)
			{
				// ScrollState was saved by FeedsListAdapter.OnViewRecycled when a holder showing
				// this row was last recycled.
				mRecyclerView.GetLayoutManager().OnRestoreInstanceState(itemData.ScrollState);
			}

			FeedsListOnScrollListener scrollListener = new FeedsListOnScrollListener(this.mLayoutManager);
			scrollListener.LoadMoreEvent += (object sender, EventArgs e) => {

				itemData.PopulateFeedItems();
			};

			// Clearing first leaves a single listener per strip. Without it, each rebind would add
			// another listener, and one scroll could request pages several times.
			mRecyclerView.ClearOnScrollListeners();
			mRecyclerView.AddOnScrollListener(scrollListener);

		}
	}



}
