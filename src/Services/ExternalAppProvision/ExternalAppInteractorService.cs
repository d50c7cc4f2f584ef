/*
 * Opens an external field-view app through custom-scheme deep links and passes sync-requirement
 * questions to the `DataSyncViewModel`. Failures are shown to the user as long toasts rather than
 * thrown.
 */
using Android.Content;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Utilities;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;

namespace Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision
{
	public class ExternalAppInteractorService : IExternalAppInteractorService
	{
		public bool RequireFirstTimeFieldViewSync(DataSyncViewModel viewModel)
		{
			return viewModel.RequireFieldViewAppFirstTimeSync();
		}

		public bool RequireFieldViewSync(DataSyncViewModel viewModel)
		{
			return viewModel.RequireFieldViewAppSync();
		}

		public void SyncFieldView(Context context, DataSyncViewModel viewModel)
		{
			// `RequireNonBrowser` lets the intent resolve only to a non-browser app that handles
			// the link. With the component cleared, the system picks the handler, and
			// `ResolveActivity` returns null when no such app is installed.
			var intent = Intent.ParseUri("stayinfronttouch://com.touch/touchcg/rdi2020/update_stores", IntentUriType.Scheme);

			intent.AddCategory(Intent.CategoryBrowsable);
			intent.SetComponent(null);
			intent.SetFlags(ActivityFlags.RequireNonBrowser);

			try
			{
				if (intent.ResolveActivity(context.PackageManager) != null)
				{
					context.StartActivity(intent);
					// The sync requirement is marked as handled only after `StartActivity` returns
					// without throwing. If the launch throws, the catch shows a toast and the
					// status stays unchanged.
					UpdateFieldViewSyncRequirementStatus(viewModel);
				}
				else
				{
					Toaster.LongToast(context, Resource.String.field_view_app_not_installed);
				}
			}
			catch
			{
				Toaster.LongToast(context, Resource.String.unable_to_launch_field_view);
			}
		}

		public void OpenFieldviewStoreDashboard(Context context, BaseCallInstanceViewModel parentViewModel, int targetId)
		{
			// The store reference is appended to the open_store link. An empty reference shows a
			// toast instead of launching.
			var storeReference = parentViewModel.FieldviewStoreReference(targetId);

			if (storeReference != "")
			{
				try
				{
					var intent = Intent.ParseUri("stayinfronttouch://com.touch/touchcg/rdi2020/open_store/" + storeReference, IntentUriType.Scheme);

					intent.AddCategory(Intent.CategoryBrowsable);
					intent.SetFlags(ActivityFlags.RequireNonBrowser);
					intent.SetComponent(null);

					if (intent.ResolveActivity(context.PackageManager) != null)
					{
						context.StartActivity(intent);
					}
					else
					{
						Toaster.LongToast(context, Resource.String.field_view_app_not_installed);
					}
				}
				catch 
				{
					Toaster.LongToast(context, Resource.String.unable_to_launch_field_view_dashboard);
				}
			}
			else
			{
				Toaster.LongToast(context, Resource.String.missing_field_view_store_reference);
			}
		}

		public void UpdateFieldViewSyncRequirementStatus(DataSyncViewModel viewModel)
		{
			viewModel.UpdateFieldViewSyncRequirementStatus();
		}
	}
}
