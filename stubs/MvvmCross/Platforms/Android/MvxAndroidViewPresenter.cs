// Stand-in for MvvmCross's MvxAndroidViewPresenter: shows a view model by starting the activity whose view model type matches.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Logging;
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
    /// the activity that shows it.
    /// </summary>
    public partial class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private Dictionary<Type, Type> _activityTypes;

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
                foreach (var type in AndroidViewAssemblies.Distinct().SelectMany(MvxViewModelTypeFinder.SafeTypes))
                {
                    if (type.IsAbstract || !typeof(MvxActivity).IsAssignableFrom(type)) continue;
                    var found = finder.FindTypeOrNull(type);
                    if (found != null) _activityTypes.TryAdd(found, type);
                }
            }
            return viewModelType != null && _activityTypes.TryGetValue(viewModelType, out var activityType) ? activityType : null;
        }

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var activityType = GetActivityType(request.ViewModelType);
            if (activityType == null)
            {
                MvxLogHost.Warn("No view found for " + request.ViewModelType?.Name);
                return Task.FromResult(false);
            }
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            Context context = activity ?? Application.Context;
            var intent = new Intent(context, activityType);
            var key = Guid.NewGuid().ToString("N");
            MvxActivity.Requests[key] = request;
            intent.PutExtra(MvxActivity.RequestExtra, key);
            if (activity == null) intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
            return Task.FromResult(true);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var activity = MvxActivity.Live.LastOrDefault(a => ReferenceEquals(a.ViewModel, viewModel));
            activity?.Finish();
            if (activity == null) MvxLogHost.Warn("Close: no activity shows " + viewModel?.GetType().Name);
            return Task.FromResult(activity != null);
        }
    }
}
