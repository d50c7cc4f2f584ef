/*
 * Feeds an Android grid with resource links. The links are copied once; each cell is inflated or
 * reused, shows the link's title and is tagged with its ResourceCode, which GetItem also returns.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;

namespace Zenvinex.Mobile.Fusion.Android.Adapters
{
    /// <summary>The app launcher grid: a cell per resource link showing its title; each cell's Tag is the link's ResourceCode.</summary>
    public class AppLauncherAdapter : BaseAdapter
    {
        private readonly List<ResourceLink> _links;

        public AppLauncherAdapter(ICollection<ResourceLink> links)
        {
            // The collection is copied into a list so positions index it directly, and a null
            // collection gives an empty grid.
            _links = links?.ToList() ?? new List<ResourceLink>();
        }

        public override int Count => _links.Count;

        /// <summary>
        /// Returns the link's code rather than the link itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => _links[position].ResourceCode;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled cell is reused as it is, and only its title and tag are reset.
            var cell = convertView ?? LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_app_launcher, parent, false);
            cell.FindViewById<TextView>(Resource.Id.app_launcher_title).Text = _links[position].LinkTitle;
            cell.Tag = _links[position].ResourceCode;
            return cell;
        }
    }
}
