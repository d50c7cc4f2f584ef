/*
 * Serves as the shared base for the app's MvvmCross activities. It fixes screen orientation,
 * checks and requests the runtime permissions the app needs, opens saved files in an external
 * viewer, shows a full-screen signature pad and wires messenger subscriptions. The permission flow
 * runs from RequestPermissions to OnRequestPermissionsResult. That method either shows a rationale
 * dialog or, once nothing is refused, calls the CheckAuthenticated hook. File and audit messages
 * reach the class through static subscription tokens shared by every instance, so the Add methods
 * replace whatever subscription the last subscriber stored, and the Remove methods drop it. The
 * audit handlers are empty virtual methods for subclasses to override.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Zenvinex.Mobile.Fusion.Android.Services.Permissions;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.Services;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Java.Interop;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Controls;
using File = System.IO.File;
using Path = System.IO.Path;
using LayoutParams = Android.Widget.RelativeLayout.LayoutParams;

namespace Zenvinex.Mobile.Fusion.Android.Views
{
    public abstract class BaseActivity : MvxActivity
    {
        /// <summary>
        /// Request code for the main permission request. OnRequestPermissionsResult only reacts to
        /// this code.
        /// </summary>
        private const int PERMISSIONS_REQUEST = 0;
        private AppInfo _appInfo;
        public int LocationAttemptCount { get; set; }
        private IMvxMessenger _messenger;
        /// <summary>
        /// These token fields are static, so each message type has one token shared by all activity
        /// instances. It points at the handler of whichever activity subscribed last.
        /// </summary>
        private static MvxSubscriptionToken _openFileToken;
        private static MvxSubscriptionToken _onPhotoAnnotationChangeMessageToken;
        private static MvxSubscriptionToken _onAnnotationChangeMessageToken;
        private static MvxSubscriptionToken _auditMessageToken;

        /// <summary>
        /// Phones are locked to portrait and other devices to landscape. Subclasses apply the same
        /// rule again after calling this.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;
        }

        protected IMvxMessenger Messenger()
        {
            // Resolves the messenger from the IoC container on first use and caches it for later
            // calls.
            return _messenger ??= Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        protected AppInfo AppInfo()
        {
            // Creates one AppInfo per activity on first use and returns that same instance
            // afterwards.
            return _appInfo ??= new AppInfo();
        }

        protected bool PermissionGranted(string requiredPermission)
        {
            // Check the permission
            return ContextCompat.CheckSelfPermission(this, requiredPermission) == Permission.Granted;
        }

        protected bool PermissionsGranted()
        {
            // Alias of AllPermissionsGranted.
            return AllPermissionsGranted();
        }

        /// <summary>
        /// Builds the permission set for the running API level and returns true only when every
        /// entry is granted.
        /// </summary>
        protected bool AllPermissionsGranted()
        {
            List<string> permissions;

            // Up to Q the set includes storage write access. Above Q and below Tiramisu it adds
            // media location. From Tiramisu on, storage write is dropped. For example, on a
            // Tiramisu device the check covers fine location, camera and media location.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.Q)
            {
                permissions = new List<string>
                {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.Camera,
                    Manifest.Permission.WriteExternalStorage
                };
            }
            else if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                permissions = new List<string>
                {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.Camera,
                    Manifest.Permission.WriteExternalStorage,
                    "android.permission.ACCESS_MEDIA_LOCATION"
                };
            }
            else
            {
                permissions = new List<string>
                {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.Camera,
                    "android.permission.ACCESS_MEDIA_LOCATION"
                };
            }

            return permissions.All(permission => ContextCompat.CheckSelfPermission(this, permission) == Permission.Granted);
        }

        // https://stackoverflow.com/questions/40142331/how-to-request-permission-at-runtime
        protected void ShowPermissionsNeededDialog()
        {
            // Builds a non-cancellable dialog from the NoConnectionPopup layout, reusing its
            // title, description and retry button for the permissions message. The retry button is
            // the only way to close it.
            Dialog dialog = new Dialog(this);
            dialog.SetCancelable(false);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
            dialog.SetContentView(Resource.Layout.NoConnectionPopup);
            var title = Resources.GetString(Resource.String.PermissionsRequiredTitle);
            var message = Resources.GetString(Resource.String.PermissionsNeedToBeGrantedDescription);
            dialog.FindViewById<TextView>(Resource.Id.errorTitle).Text = title;
            dialog.FindViewById<TextView>(Resource.Id.errorDescription).Text = message;
            // The retry button requests whatever is still missing, then closes the dialog.
            dialog.FindViewById<Button>(Resource.Id.RetryButton).Click += ((object sender, EventArgs e) =>
            {
                RequestPermissions();
                dialog.Dismiss();
            });

            // Showing the dialog is posted onto the UI thread.
            RunOnUiThread(() =>
            {
                dialog.Show();
            });
        }

        /// <summary>
        /// Click handler with the signature of a dialog button callback. The sender must be an
        /// AlertDialog, or the cast throws before any request is made.
        /// </summary>
        protected void InitiateRequiredPermissions(object sender, DialogClickEventArgs e)
        {
            ((AlertDialog)sender).Dismiss();
            RequestPermissions();
        }

        /// <summary>
        /// Uses the same per-API-level list as AllPermissionsGranted but returns only the entries
        /// not yet granted. For example, on Tiramisu with camera already granted, it returns fine
        /// location and media location.
        /// </summary>
        protected string[] GetRequiredPermissions()
        {
            List<string> requiredPermissions;

            if (Build.VERSION.SdkInt <= BuildVersionCodes.Q)
            {
                requiredPermissions = new List<string>
                {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.Camera,
                    Manifest.Permission.WriteExternalStorage
                };
            }
            else if (Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                requiredPermissions = new List<string>
                {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.Camera,
                    Manifest.Permission.WriteExternalStorage,
                    "android.permission.ACCESS_MEDIA_LOCATION"
                };
            }
            else
            {
                requiredPermissions = new List<string>
                {
                    Manifest.Permission.AccessFineLocation,
                    Manifest.Permission.Camera,
                    "android.permission.ACCESS_MEDIA_LOCATION"
                };
            }

            return requiredPermissions.Where(permission => ContextCompat.CheckSelfPermission(this, permission) != Permission.Granted).ToArray();
        }

        protected void RequestPermissions()
        {
            // Results arrive in OnRequestPermissionsResult tagged with PERMISSIONS_REQUEST.
            ActivityCompat.RequestPermissions(this, GetRequiredPermissions(), PERMISSIONS_REQUEST);
        }

        /// <summary>
        /// Shows one dialog for refused permissions. The ungranted list holds those the system
        /// still allows asking about again; the denied list holds those for which it reports no
        /// rationale should be shown.
        /// </summary>
        protected void ShowPermissionRationaleDialog(List<string> ungrantedPermissions, List<string> deniedPermissions)
        {
            Dialog dialog = new Dialog(this);
            dialog.SetCancelable(false);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
            dialog.SetContentView(Resource.Layout.NoConnectionPopup);

            var title = Resources.GetString(Resource.String.Permissions);
            // Any denied entry takes precedence. With camera ungranted and location denied, the
            // denied message is shown, and the button below only dismisses without asking again.
            var message = deniedPermissions.Count > 0 == true ? PermissionRational.GetPermissionsDeniedMessage(deniedPermissions) : PermissionRational.GetPermissionRationalMessage(ungrantedPermissions);

            dialog.FindViewById<TextView>(Resource.Id.errorTitle).Text = title;
            dialog.FindViewById<TextView>(Resource.Id.errorDescription).Text = message;
            dialog.FindViewById<Button>(Resource.Id.RetryButton).Click += ((object sender, EventArgs e) =>
            {
                // Only when the denied list is empty does the button ask for the permissions again
                // after dismissing.
                if (deniedPermissions.Count > 0 == true)
                {
                    dialog.Dismiss();
                }
                else
                {
                    dialog.Dismiss();
                    RequestPermissions();
                }
            });

            RunOnUiThread(() =>
            {
                dialog.Show();
            });
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // An empty result array is ignored, and so is any other request code, such as the 1
            // used for media location.
            if (grantResults.Length > 0 && requestCode == PERMISSIONS_REQUEST)
            {
                List<string> ungrantedPermissions = new List<string>();
                List<string> deniedPermissions = new List<string>();

                // Walks the permission names and grant results in step by index.
                for (int i = 0; i < permissions.Length; i++)
                {
                    if (grantResults[i] != global::Android.Content.PM.Permission.Granted && grantResults[i] != global::Android.Content.PM.Permission.Granted)
                    {
                        // The system's rationale flag splits refusals. True means a later request
                        // can still show the prompt, so the permission goes to ungranted. False
                        // puts it in denied.
                        if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permissions[i]))
                        {
                            ungrantedPermissions.Add(permissions[i]);
                        }
                        else
                        {
                            deniedPermissions.Add(permissions[i]);
                        }
                    }
                }

                // Is rational needed to ask for permissions
                if (ungrantedPermissions.Count > 0 || deniedPermissions.Count > 0)
                {
                    ShowPermissionRationaleDialog(ungrantedPermissions, deniedPermissions);
                }
                else
                {
                    // Only when every requested permission was granted does control pass to the
                    // CheckAuthenticated hook.
                    CheckAuthenticated();
                }
            }
        }

        /// <summary>
        /// Empty by default. Subclasses override it to continue once permissions are in place.
        /// </summary>
        public virtual void CheckAuthenticated() { }

        /// <summary>
        /// From Q on, this requests media location alone, with request code 1, when it is missing.
        /// That code differs from PERMISSIONS_REQUEST, so its result does not lead to the rationale
        /// dialog or CheckAuthenticated.
        /// </summary>
        public void EnsureAccessMediaLocationPermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessMediaLocation) != Permission.Granted)
                {
                    var permissionMediaLocation = new List<string>
                    {
                        Manifest.Permission.AccessMediaLocation
                    };

                    ActivityCompat.RequestPermissions(this, permissionMediaLocation.ToArray(), 1);
                }
            }
        }

        /// <summary>
        /// Drops the token stored by an earlier call, possibly from another activity, before
        /// subscribing this activity's OnOpenFile. The handler behind the static token is therefore
        /// replaced rather than added to.
        /// </summary>
        protected void AddFileServiceSubscriptions()
        {
            if (Messenger().HasSubscriptionsFor<OpenFileMessage>())
            {
                if (_openFileToken != null)
                {
                    Messenger().Unsubscribe<OpenFileMessage>(_openFileToken);
                }
            }

            // The messenger holds the handler weakly, so the subscription alone does not keep the
            // activity alive. The static field keeps the token so it can be unsubscribed later.
            _openFileToken = Messenger().Subscribe<OpenFileMessage>(OnOpenFile, MvxReference.Weak);
        }

        /// <summary>
        /// Unsubscribes only when the messenger reports open-file subscribers and a token is
        /// stored. The field keeps its token afterwards.
        /// </summary>
        protected void RemoveFileServiceSubscriptions()
        {
            if (Messenger().HasSubscriptionsFor<OpenFileMessage>())
            {
                if (_openFileToken != null)
                {
                    Messenger().Unsubscribe<OpenFileMessage>(_openFileToken);
                }
            }
        }

        /// <summary>
        /// Stops with an error toast if the file was not saved or its path has no extension, since
        /// the MIME type comes from the extension.
        /// </summary>
        public void OnOpenFile(OpenFileMessage openFileMessage)
        {
            if (!openFileMessage.FileSavedSuccessfully)
            {
                OpenFileError("Error File was not saved");
                return;
            }

            var path = openFileMessage.FilePath;

            var extension = Path.GetExtension(path);

            if (string.IsNullOrEmpty(extension))
            {
                OpenFileError(GetString(Resource.String.CouldNotDetermineTheAttachementType));
                return;
            }

            try
            {
                // Below N, a raw file URI is passed to the viewer. From N on, the file is exposed
                // through a FileProvider URI, with read access granted to the receiving app.
                if (Build.VERSION.SdkInt < BuildVersionCodes.N)
                {
                    global::Android.Net.Uri uri = global::Android.Net.Uri.Parse("file:///" + path);

                    var mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);

                    Intent intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(uri, mimeType);
                    intent.SetFlags(ActivityFlags.NewTask);
                    global::Android.App.Application.Context.StartActivity(intent);
                }
                else
                {
                    Java.IO.File file = new Java.IO.File(openFileMessage.FilePath);

                    // The provider authority comes from the message, so it must match a provider
                    // configured for the app; otherwise GetUriForFile throws, and the catch below
                    // handles it.
                    var uriFile = FileProvider.GetUriForFile(this, openFileMessage.FileProvider, file);

                    // Path.GetExtension keeps the leading dot, so ".pdf" becomes "pdf" before the
                    // MIME lookup.
                    var mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.Replace(".", string.Empty));

                    var attachmentIntent = new Intent();
                    attachmentIntent.SetFlags(ActivityFlags.NewTask);
                    attachmentIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                    attachmentIntent.SetAction(Intent.ActionView);
                    attachmentIntent.SetDataAndType(uriFile, mimeType);
                    StartActivity(attachmentIntent);
                }
            }
            catch (Exception ex)
            {
                // Any failure in either branch, including no app being able to handle the intent,
                // is shown as a toast with the exception message.
                OpenFileError(ex.Message);
            }
        }

        public void OpenFileError(string error)
        {
            // The error text is appended directly to the localized prefix.
            Toast toast = Toast.MakeText(this, Resources.GetString(Resource.String.ErrorOpeningAttachmentCommaPlease) + error, ToastLength.Long);
            toast.Show();
        }

        /// <summary>
        /// Export exposes the method to Java by name, so a layout can bind it as a click handler.
        /// </summary>
        [Export]
        public void DisplaySignaturePad(View v)
        {
            // The clicked view's parent must contain a TextView with the ModelId id, and its text
            // tags the resulting signature.
            var modelIdElement = ((View)v.Parent).FindViewById<TextView>(Resource.Id.ModelId);

            var modelId = modelIdElement.Text;

            // The pad fills the content area and is laid over the current layout by AddContentView
            // at the end.
            SignaturePadView signature = new SignaturePadView(this);
            signature.StrokeColor = global::Android.Graphics.Color.Black;
            signature.SetBackgroundColor(global::Android.Graphics.Color.White);

            LayoutParams mainLayoutParams = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            mainLayoutParams.AddRule(LayoutRules.CenterInParent);

            Button submitButton = new Button(this)
            {
                Text = GetString(Resource.String.Submit),
                TextSize = 12
            };

            // Position is in raw pixels, while the size below is dp converted to pixels. For
            // example, 120 dp becomes 240 px at density 2.
            submitButton.SetY(50);
            submitButton.SetX(50);
            submitButton.Gravity = GravityFlags.Center;

            var resources = this.Resources;
            float submitButtonWidth = TypedValue.ApplyDimension(ComplexUnitType.Dip, 120, resources.DisplayMetrics);
            float submitButtonHeight = TypedValue.ApplyDimension(ComplexUnitType.Dip, 40, resources.DisplayMetrics);

            submitButton.SetWidth((int)submitButtonWidth);
            submitButton.SetHeight((int)submitButtonHeight);
            submitButton.Background = ContextCompat.GetDrawable(this, Resource.Drawable.custom_buttons_primary);

            submitButton.Click += (object sender, EventArgs args) =>
            {
                // A blank pad shows an alert and publishes nothing.
                if (signature.IsBlank)
                {
                    var alert = new AlertDialog.Builder(this);
                    alert.SetTitle(Resource.String.SignatureEmpty);
                    alert.SetMessage(GetString(Resource.String.SignatureIsEmptyPleaseSign));
                    alert.SetCancelable(true);
                    AlertDialog dialog = alert.Create();
                    dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
                    RunOnUiThread(() =>
                    {
                        dialog.Show();
                    });
                }
                else
                {
                    // The signature bitmap is PNG-encoded, then Base64-encoded and published with
                    // the model id. The quality argument of 0 is ignored because PNG is lossless.
                    Bitmap image = signature.GetImage(true, true);

                    String imageString;

                    using (MemoryStream ms = new MemoryStream())
                    {
                        image.Compress(Bitmap.CompressFormat.Png, 0, ms);

                        imageString = Convert.ToBase64String(ms.ToArray());
                    }

                    IMvxMessenger messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    var signatureCreatedMessage = new SignatureCreatedMessage(this, imageString, modelId);
                    messenger.Publish(signatureCreatedMessage);

                    // The pad is hidden rather than removed from the content view.
                    signature.Visibility = ViewStates.Gone;
                }
            };

            signature.AddView(submitButton);

            Button clearButton = new Button(this)
            {
                Text = GetString(Resource.String.Clear),
                TextSize = 12
            };

            // Clear sits 90 dp down, below the submit button at 50 px, with the same converted
            // size and drawable.
            float clearButtonY = TypedValue.ApplyDimension(ComplexUnitType.Dip, 90, resources.DisplayMetrics);
            clearButton.SetY(clearButtonY);
            clearButton.SetX(50);
            clearButton.Gravity = GravityFlags.Center;
            clearButton.SetWidth((int)submitButtonWidth);
            clearButton.SetHeight((int)submitButtonHeight);
            clearButton.Background = ContextCompat.GetDrawable(this, Resource.Drawable.custom_buttons_primary);

            clearButton.Click += (object sender, EventArgs args) =>
            {
                // Clears the strokes and leaves the pad open.
                signature.Clear();
            };

            signature.AddView(clearButton);

            AddContentView(signature, mainLayoutParams);
        }

        /// <summary>
        /// For each of the three audit message types, unsubscribes the previous static token if one
        /// is stored. It then subscribes this activity's virtual handler weakly and stores the new
        /// token.
        /// </summary>
        protected void AddAuditServiceSubscriptions()
        {
            if (Messenger().HasSubscriptionsFor<OnAnnotationChangeMessage>())
            {
                if (_onAnnotationChangeMessageToken != null)
                {
                    Messenger().Unsubscribe<OnAnnotationChangeMessage>(_onAnnotationChangeMessageToken);
                }
            }

            _onAnnotationChangeMessageToken = Messenger().Subscribe<OnAnnotationChangeMessage>(OnAnnotationChange, MvxReference.Weak);

            if (Messenger().HasSubscriptionsFor<OnPhotoAnnotationChangeMessage>())
            {
                if (_onPhotoAnnotationChangeMessageToken != null)
                {
                    Messenger().Unsubscribe<OnPhotoAnnotationChangeMessage>(_onPhotoAnnotationChangeMessageToken);
                }
            }

            _onPhotoAnnotationChangeMessageToken = Messenger().Subscribe<OnPhotoAnnotationChangeMessage>(OnPhotoAnnotationChange, MvxReference.Weak);

            if (Messenger().HasSubscriptionsFor<OnAuditAnswerMessage>())
            {
                if (_auditMessageToken != null)
                {
                    Messenger().Unsubscribe<OnAuditAnswerMessage>(_auditMessageToken);
                }
            }

            _auditMessageToken = Messenger().Subscribe<OnAuditAnswerMessage>(OnAuditAnswer, MvxReference.Weak);
        }

        /// <summary>
        /// Empty by default. Subclasses that call AddAuditServiceSubscriptions override these to
        /// react to the messages.
        /// </summary>
        public virtual void OnAnnotationChange(OnAnnotationChangeMessage message) { }
        public virtual void OnPhotoAnnotationChange(OnPhotoAnnotationChangeMessage message) { }
        public virtual void OnAuditAnswer(OnAuditAnswerMessage message) { }

        /// <summary>
        /// Mirrors AddAuditServiceSubscriptions, unsubscribing each stored token only when that
        /// message type has subscribers. The static fields keep their tokens afterwards.
        /// </summary>
        protected void RemoveAuditServiceSubscriptions()
        {
            if (Messenger().HasSubscriptionsFor<OnAnnotationChangeMessage>())
            {
                if (_onAnnotationChangeMessageToken != null)
                {
                    Messenger().Unsubscribe<OnAnnotationChangeMessage>(_onAnnotationChangeMessageToken);
                }
            }

            if (Messenger().HasSubscriptionsFor<OnPhotoAnnotationChangeMessage>())
            {
                if (_onPhotoAnnotationChangeMessageToken != null)
                {
                    Messenger().Unsubscribe<OnPhotoAnnotationChangeMessage>(_onPhotoAnnotationChangeMessageToken);
                }
            }

            if (Messenger().HasSubscriptionsFor<OnAuditAnswerMessage>())
            {
                if (_auditMessageToken != null)
                {
                    Messenger().Unsubscribe<OnAuditAnswerMessage>(_auditMessageToken);
                }
            }
        }
    }
}
