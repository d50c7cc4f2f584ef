/*
 * Scroll listener that, whenever the RecyclerView's scroll state changes, tells the Action whether
 * the first visible item is anything other than position 0.
 */
using System;
using AndroidX.RecyclerView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.Dashboard
{
    public class DashboardScrollListener : RecyclerView.OnScrollListener
    {
        private readonly LinearLayoutManager _layoutManager;
        public Action<bool> Action;

        public DashboardScrollListener(RecyclerView recyclerView)
        : base()
        {
            // The RecyclerView must already have a LinearLayoutManager at construction.
            _layoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            var firstVisibleItemPosition = _layoutManager.FindFirstVisibleItemPosition();

            // Action must be assigned; position 3 gives true, 0 gives false, and an empty list
            // (NO_POSITION, -1) gives true.
            Action(firstVisibleItemPosition != 0);
        }
    }
}
