/*
 * Shows an image full screen in a frameless dialog and lets the user save it as a JPEG in a folder
 * under the public Pictures directory. A bitmap given to the constructor is shown at once. A URL,
 * if given, is loaded afterwards and replaces both the shown image and the bitmap that SaveImage
 * writes. Saving first checks the storage read and write permissions and asks for them with
 * request code 1 when either is missing. OnRequestPermissionsResult then calls SaveImage again
 * once both are granted.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace Telmezo.Droid
{
    public class EnlargeImageFragment : Android.Support.V4.App.DialogFragment
    {
        // Accessors
        private string ImageTitle { get; set; }
        private string ImageURL { get; set; }
        private Bitmap ImageObj { get; set; }

        // Constructors
        public EnlargeImageFragment() { }

        public EnlargeImageFragment(string URL)
        {
            ImageURL = URL;
        }

        public EnlargeImageFragment(Bitmap Image)
        {
            ImageObj = Image;
        }

        /// <summary>
        /// Takes the small image for immediate display, the URL for the larger one, and the title
        /// used as the saved file name.
        /// </summary>
        public EnlargeImageFragment(Bitmap SmallImage, string LargeImageURL, string ImageTitle)
        {
            ImageObj = SmallImage;
            ImageURL = LargeImageURL;
            this.ImageTitle = ImageTitle;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.ImageViewerFragment, container, false);

            var ImageContainer = view.FindViewById<ScaleImageView>(Resource.Id.imageviewer_image);
            var SaveImageButton = view.FindViewById<ImageButton>(Resource.Id.imageviewer_saveimage);
            var CloseButton = view.FindViewById<ImageButton>(Resource.Id.imageviewer_close);

            CloseButton.Click += (object sender, EventArgs args) =>
            {
                Dismiss();
            };

            SaveImageButton.Click += (object sender, EventArgs args) =>
            {
                SaveImage();
            };

            // Both may be set: the bitmap shows first and LoadImage later swaps in the downloaded
            // one.
            if (ImageObj != null)
            {
                ImageContainer.SetImageBitmap(ImageObj);
            }

            if (ImageURL != null)
            {
                LoadImage(ImageURL, ImageContainer);
            }

            return view;
        }

        /// <summary>
        /// Returns the named folder under the public Pictures directory, creating it when needed,
        /// or null when it neither exists nor could be made.
        /// </summary>
        public Java.IO.File GetPublicAlbumStorageDir(string albumName)
        {
            Java.IO.File file = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), albumName);
            // Mkdirs returns false when the folder already exists, so that case is checked too.
            if (!file.Mkdirs() && !Directory.Exists(file.Path))
            {
                return null;
            }
            return file;
        }

        public void SaveImage()
        {
            Permission ReadExternalPermitted = ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.ReadExternalStorage);
            Permission WriteExternalPermitted = ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.WriteExternalStorage);

            // Missing either permission asks for both; request code 1 is what
            // OnRequestPermissionsResult matches on.
            if (ReadExternalPermitted != Permission.Granted || WriteExternalPermitted != Permission.Granted)
            {
                this.RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage },
                                        1);
            }
            else if (ImageObj != null)
            {
                string SDCardPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).Path;
                string TelmeZoDirectory = SDCardPath + "/" + "Telmezo";
                // The file name is the title plus ".jpg", and FileMode.Create below overwrites an
                // existing file with the same name.
                string localPath = TelmeZoDirectory + "/" + this.ImageTitle + ".jpg";

                if (!Directory.Exists(TelmeZoDirectory))
                {
                    Directory.CreateDirectory(TelmeZoDirectory);
                }

                using (var os = new FileStream(localPath, FileMode.Create))
                {
                    // ImageObj is the image shown: the bitmap handed to the constructor until the
                    // larger image from the URL replaces it. Nothing is saved while it is null.
                    ImageObj.Compress(Bitmap.CompressFormat.Jpeg, 100, os);
                }

                // Broadcasting a media scan for the file lets gallery apps list the new image.
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);

                Java.IO.File file = new Java.IO.File(localPath);
                FileProvider.GetUriForFile(this.Context, "com.fenvodex.telmezo.provider", file);

                Android.Net.Uri fileUri = Android.Net.Uri.FromFile(file);

                mediaScanIntent.SetData(fileUri);
                Activity.SendBroadcast(mediaScanIntent);

                Toast toast = Toast.MakeText(Android.App.Application.Context, "Image Saved To: " + TelmeZoDirectory, ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Color.telmezoorange);

                toast.Show();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == 1)
            {
                // Both the read and the write permission must be granted.
                if (grantResults.Length > 0 && Array.TrueForAll(grantResults, result => result == Permission.Granted))
                {
                    this.SaveImage();
                }
                else
                {
                    Toast toast = Toast.MakeText(Android.App.Application.Context, Resource.String.permissiondenied, ToastLength.Long);
                    toast.View.SetBackgroundResource(Resource.Color.telmezoorange);

                    toast.Show();
                }
            }
        }

        /// <summary>
        /// NoFrame with a black theme gives a borderless dialog.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle((int)DialogFragmentStyle.NoFrame, Android.Resource.Style.ThemeBlack);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // A window feature must be requested before the dialog's content is set, which happens
            // in the base call, so this line comes first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            // Sets the enter and exit animations from the DialogAnimation style.
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        /// <summary>
        /// When the download yields null, the constructor bitmap stays on screen and remains the
        /// one that gets saved.
        /// </summary>
        public async void LoadImage(string URL, ScaleImageView ItemContainer)
        {
            Bitmap imageBitmap = await Utilities.GetImageBitmapFromUrl(URL);

            if (imageBitmap != null)
            {
                // ImageObj is set in the same UI-thread post that swaps the picture, so a save
                // after the swap writes the larger image.
                Android.App.Application.SynchronizationContext.Post(_ =>
                {
                    ItemContainer.SetImageBitmap(imageBitmap);
                    ImageObj = imageBitmap;
                }, null);

                Log.Debug("Telmezo", "Loaded higher quality image: " + URL);
            }
        }
    }
}
