// Stand-in for MvvmCross's MvxActivity / MvxActivity<TViewModel>: an AppCompatActivity that attaches its view model, binds its layout and forwards the lifecycle.
using System.Collections.Concurrent;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract partial class MvxActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner
    {
        /// <summary>The intent extra naming the request or view model kept in Requests.</summary>
        public const string RequestExtra = "MvxViewModelRequest";

        /// <summary>Requests and view models handed to activities; an entry lives until its activity finishes, so Recreate() keeps it.</summary>
        public static readonly ConcurrentDictionary<string, object> Requests = new ConcurrentDictionary<string, object>();

        /// <summary>The activities between OnCreate and OnDestroy, oldest first.</summary>
        internal static readonly List<MvxActivity> Live = new List<MvxActivity>();

        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet() { }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => ((IMvxAndroidBindingContext)BindingContext).BindingInflate(resourceId, viewGroup);

        /// <summary>Inflates the layout and binds its MvxBind attributes to the DataContext.</summary>
        public override void SetContentView(int layoutResID) => SetContentView(BindingInflate(layoutResID, null));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (!Live.Contains(this)) Live.Add(this);
            if (ViewModel == null) AttachViewModel();
            ViewModel?.ViewCreated();
        }

        /// <summary>
        /// Takes the view model (or the request to load) kept under the intent's extra; without one, loads the view
        /// model found for this view type and keeps it under the intent.
        /// </summary>
        private void AttachViewModel()
        {
            var key = Intent?.GetStringExtra(RequestExtra);
            object entry = null;
            if (key != null) Requests.TryGetValue(key, out entry);
            if (!(entry is IMvxViewModel viewModel))
            {
                var request = entry as MvxViewModelRequest;
                if (request == null)
                {
                    var viewModelType = Mvx.IoCProvider.Resolve<MvxViewModelTypeFinder>().FindTypeOrNull(GetType());
                    if (viewModelType == null)
                    {
                        MvxLogHost.Warn("No view model found for " + GetType().Name);
                        return;
                    }
                    request = new MvxViewModelRequest(viewModelType);
                }
                viewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
                if (key == null && Intent != null) Intent.PutExtra(RequestExtra, key = System.Guid.NewGuid().ToString("N"));
                if (key != null) Requests[key] = viewModel;
            }
            ViewModel = viewModel;
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            ViewModel?.ViewDestroy(IsFinishing);
            Live.Remove(this);
            if (IsFinishing)
            {
                var key = Intent?.GetStringExtra(RequestExtra);
                if (key != null) Requests.TryRemove(key, out _);
                BindingContext.ClearAllBindings();
            }
            base.OnDestroy();
        }
    }

    public abstract partial class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }
    }
}
