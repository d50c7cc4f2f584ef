// Stand-in for MvvmCross's MvxAndroidViewPresenter: shows a view model by starting the activity whose view model type matches, else in its fragment.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Presenters
{
    public partial interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    /// <summary>
    /// Maps view model types to the activity classes of the view assemblies (first found wins), starts the activity
    /// with the request kept in MvxActivity.Requests under the intent extra, and closes a view model by finishing
    /// the activity that shows it. A view model with no activity but a fragment view opens that fragment in the top
    /// activity's content root (a dialog fragment as its dialog), and closing it removes the fragment.
    /// </summary>
    public partial class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private Dictionary<Type, Type> _activityTypes;
        private Dictionary<Type, Type> _fragmentTypes;
        private readonly List<Fragment> _fragments = new List<Fragment>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies.ToList();
        }

        protected IEnumerable<Assembly> AndroidViewAssemblies { get; private set; }

        protected virtual Type GetActivityType(Type viewModelType)
        {
            if (_activityTypes == null)
            {
                var finder = Mvx.IoCProvider.Resolve<MvxViewModelTypeFinder>();
                _activityTypes = new Dictionary<Type, Type>();
                _fragmentTypes = new Dictionary<Type, Type>();
                foreach (var type in AndroidViewAssemblies.Distinct().SelectMany(MvxViewModelTypeFinder.SafeTypes))
                {
                    var types = typeof(MvxActivity).IsAssignableFrom(type) ? _activityTypes
                        : typeof(Fragment).IsAssignableFrom(type) && typeof(IMvxView).IsAssignableFrom(type) ? _fragmentTypes : null;
                    if (type.IsAbstract || types == null) continue;
                    var found = type.GetCustomAttributes<MvxBasePresentationAttribute>().FirstOrDefault()?.ViewModelType ?? finder.FindTypeOrNull(type);
                    if (found != null) types.TryAdd(found, type);
                }
            }
            return viewModelType != null && _activityTypes.TryGetValue(viewModelType, out var activityType) ? activityType : null;
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var activityType = GetActivityType(request.ViewModelType);
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activityType == null)
                return Task.FromResult(ShowFragment(request, activity as FragmentActivity));
            Context context = activity ?? Application.Context;
            var intent = new Intent(context, activityType);
            var key = Guid.NewGuid().ToString("N");
            MvxActivity.Requests[key] = request;
            intent.PutExtra(MvxActivity.RequestExtra, key);
            if (activity == null) intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
            return Task.FromResult(true);
        }

        /// <summary>Replaces the content root's fragment, off the back stack, unless the presentation names another host.</summary>
        private bool ShowFragment(MvxViewModelRequest request, FragmentActivity activity)
        {
            var fragmentType = request.ViewModelType != null && _fragmentTypes.TryGetValue(request.ViewModelType, out var type) ? type : null;
            var hostType = fragmentType?.GetCustomAttributes<MvxFragmentPresentationAttribute>().FirstOrDefault()?.ActivityHostViewModelType;
            if (fragmentType == null || activity == null || hostType != null && hostType != (activity as IMvxView)?.ViewModel?.GetType())
            {
                MvxLogHost.Warn("No view found for " + request.ViewModelType?.Name);
                return false;
            }
            var fragment = (Fragment)Activator.CreateInstance(fragmentType);
            ((IMvxView)fragment).ViewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (fragment is DialogFragment dialog)
                dialog.Show(activity.SupportFragmentManager, null);
            else
                activity.SupportFragmentManager.BeginTransaction().Replace(global::Android.Resource.Id.Content, fragment).Commit();
            _fragments.Add(fragment);
            return true;
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            _fragments.RemoveAll(f => f.ParentFragmentManager == null);
            var fragment = _fragments.LastOrDefault(f => ReferenceEquals(((IMvxView)f).ViewModel, viewModel));
            if (fragment != null)
            {
                _fragments.Remove(fragment);
                if (fragment is DialogFragment dialog)
                    dialog.Dismiss();
                else
                    fragment.ParentFragmentManager.BeginTransaction().Remove(fragment).Commit();
                return Task.FromResult(true);
            }
            var activity = MvxActivity.Live.LastOrDefault(a => ReferenceEquals(a.ViewModel, viewModel));
            activity?.Finish();
            if (activity == null) MvxLogHost.Warn("Close: no activity shows " + viewModel?.GetType().Name);
            return Task.FromResult(activity != null);
        }
    }
}
