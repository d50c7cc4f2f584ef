// Stand-in for MvvmCross's ViewPager support: MvxViewPagerFragmentInfo and MvxCachingFragmentStatePagerAdapter, which makes each page's fragment with the view model of its request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    /// <summary>A page: its tab title, fragment tag, fragment type and the request of its view model.</summary>
    public partial class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; }

        public string Tag { get; }

        public Type FragmentType { get; }

        public MvxViewModelRequest Request { get; }
    }

    /// <summary>
    /// Adds each page's fragment to the pager (its container) through the fragment manager, and removes it when the
    /// pager lets the page go. A page's fragment, with its view model, is kept for when the page comes back.
    /// The view model is made from the request: its public Init method gets the request's parameters by name
    /// (e.g. Init(string containerId)), then Prepare and Initialize run.
    /// </summary>
    public partial class MvxCachingFragmentStatePagerAdapter : PagerAdapter
    {
        private readonly FragmentManager _fragmentManager;
        private readonly List<MvxViewPagerFragmentInfo> _fragmentsInfo;
        private readonly Dictionary<int, Fragment> _fragments = new Dictionary<int, Fragment>();
        private FragmentTransaction _transaction;

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragmentsInfo)
        {
            _fragmentManager = fragmentManager;
            _fragmentsInfo = fragmentsInfo;
        }

        public override int Count => _fragmentsInfo.Count;

        public override string GetPageTitle(int position) => _fragmentsInfo[position].Title;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (!_fragments.TryGetValue(position, out var fragment))
            {
                var info = _fragmentsInfo[position];
                fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
                if (fragment is IMvxView view && info.Request != null)
                    view.ViewModel = LoadViewModel(info.Request);
                _fragments[position] = fragment;
            }
            Transaction().Add(container.Id, fragment, _fragmentsInfo[position].Tag);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => Transaction().Remove((Fragment)@object);

        public override void FinishUpdate(ViewGroup container)
        {
            if (_transaction == null)
                return;
            _transaction.CommitAllowingStateLoss();
            _transaction = null;
            _fragmentManager.ExecutePendingTransactions();
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;

        private FragmentTransaction Transaction() => _transaction ??= _fragmentManager.BeginTransaction();

        private static IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null)
                return instance.ViewModelInstance;
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            CallInit(viewModel, request.ParameterValues);
            Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().RunViewModelLifecycle(viewModel, request, null);
            return viewModel;
        }

        // The first public Init whose parameters the request fills (by name; missing ones need a default).
        private static void CallInit(IMvxViewModel viewModel, IDictionary<string, string> parameters)
        {
            foreach (var method in viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init"))
            {
                var arguments = method.GetParameters();
                if (!arguments.All(p => parameters.ContainsKey(p.Name) || p.HasDefaultValue))
                    continue;
                method.Invoke(viewModel, arguments.Select(p => parameters.TryGetValue(p.Name, out var value) ? p.ParameterType.MakeSafeValue(value) : p.DefaultValue).ToArray());
                return;
            }
        }
    }
}
