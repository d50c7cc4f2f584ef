/*
 * Shows a file list bound to FileListViewModel and opens the links that arrive as OpenLinkMessage
 * on the app messenger. OnResume calls ManageSubscriptions, which replaces any earlier
 * subscription with a new one routed to OnOpenLink. OnStop removes it, so links are only handled
 * between resume and stop. The messenger and token are static, so every instance of this fragment
 * shares one subscription slot.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Toast = Android.Widget.Toast;
using Color = Android.Graphics.Color;
using Debug = System.Diagnostics.Debug;
using Uri = Android.Net.Uri;
using Intent = Android.Content.Intent;
using MvvmCross;
using MvvmCross.Binding.Extensions;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using MvvmCross.Plugin.Messenger;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(FileListViewModel))]
    public class FragmentFileList : MvxFragment
    {
        /// <summary>
        /// Static, so a later instance's subscription overwrites this token, and OnStop of any
        /// instance unsubscribes the token stored last.
        /// </summary>
        private static MvxSubscriptionToken _linkMessageToken;
        private static IMvxMessenger _messenger;
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The null root means the inflated layout is not attached here, and the container's
            // layout params are not applied to its root view.
            return this.BindingInflate(Resource.Layout.fragment_file_list, null);
        }

        public void ManageSubscriptions()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            // Removes the earlier subscription before subscribing again, so repeated resumes leave
            // one handler instead of stacking OnOpenLink calls.
            if (_messenger.HasSubscriptionsFor<OpenLinkMessage>() && _linkMessageToken is not null)
            {
                _messenger.Unsubscribe<OpenLinkMessage>(_linkMessageToken);
            }
            _linkMessageToken = _messenger.Subscribe<OpenLinkMessage>(OnOpenLink);
        }


        public void OnOpenLink(OpenLinkMessage openLinkMessage)
        {
            if (openLinkMessage.LinkResolvedSuccessfully)
            {
                try
                {
                    // Only ActivityNotFoundException is caught, which Android raises when no
                    // installed app handles a view intent for this URI; the toast echoes the link
                    // text.
                    Uri uri = Uri.Parse(openLinkMessage.Link);
                    Intent webIntent = new Intent(Intent.ActionView, uri);
                    StartActivity(webIntent);
                }
                catch (ActivityNotFoundException)
                {
                    Toast.MakeText(Activity, "Error could not open the given URL : (" + openLinkMessage.Link +")", ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(Activity, "Error unable to resolve URL - " + openLinkMessage.Link, ToastLength.Long).Show();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            if (_messenger.HasSubscriptionsFor<OpenLinkMessage>() && _linkMessageToken is not null)
            {
                _messenger.Unsubscribe<OpenLinkMessage>(_linkMessageToken);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            ManageSubscriptions();
        }
    }
}
