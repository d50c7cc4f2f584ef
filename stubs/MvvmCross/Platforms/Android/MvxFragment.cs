// Stand-in for MvvmCross's MvxFragment / MvxDialogFragment (and their <TViewModel> forms): AndroidX fragments that hold a view model as binding DataContext and forward the lifecycle to it.
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    /// <summary>
    /// A fragment's view model: the one set before it is created is kept; without one, the view model found for the
    /// fragment type (generic argument or name) is loaded. Setting ViewModel later re-points the live bindings.
    /// </summary>
    public abstract partial class MvxFragment : Fragment, IMvxView, IMvxBindingContextOwner
    {
        protected MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null);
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

        public virtual void OnViewModelSet() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MvxFragmentLifecycle.Created(this);
        }

        /// <summary>Makes BindingInflate use this inflater; the caller inflates its own layout.</summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            MvxFragmentLifecycle.UseInflater(this, inflater);
            return null;
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // ViewDestroy always gets true in this stub, even when the fragment is only being
            // rebuilt, as on a rotation. MvvmCross passes true only when the fragment is being
            // removed or its activity is finishing.
            ViewModel?.ViewDestroy(true);
            base.OnDestroy();
        }
    }

    public abstract partial class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>A dialog fragment with a view model, as MvxFragment; hosts set ViewModel before Show.</summary>
    public abstract partial class MvxDialogFragment : DialogFragment, IMvxView, IMvxBindingContextOwner
    {
        protected MvxDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null);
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

        public virtual void OnViewModelSet() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MvxFragmentLifecycle.Created(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            MvxFragmentLifecycle.UseInflater(this, inflater);
            return null;
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // As in MvxFragment, this stub always passes true to ViewDestroy. MvvmCross passes
            // true only when the dialog fragment is being removed or its activity is finishing.
            ViewModel?.ViewDestroy(true);
            base.OnDestroy();
        }
    }

    public abstract partial class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }
    }

    internal static partial class MvxFragmentLifecycle
    {
        /// <summary>Loads the view model for the fragment type when none was set, then tells it its view exists.</summary>
        public static void Created(IMvxView view)
        {
            if (view.ViewModel == null)
            {
                var type = Mvx.IoCProvider.Resolve<MvxViewModelTypeFinder>().FindTypeOrNull(view.GetType());
                if (type != null)
                    view.ViewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(type), null);
            }
            view.ViewModel?.ViewCreated();
        }

        public static void UseInflater(IMvxBindingContextOwner owner, LayoutInflater inflater)
        {
            if (owner.BindingContext is MvxAndroidBindingContext context)
                context.LayoutInflaterProvider = () => inflater;
        }
    }
}
