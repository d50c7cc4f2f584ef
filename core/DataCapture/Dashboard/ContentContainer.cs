using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard
{
    /// <summary>A dashboard page of a Content menu entry: a titled list of items.</summary>
    public class ContentContainer
    {
        public int Id { get; set; }
        /// <summary>The page's tab title.</summary>
        public string Name { get; set; }
        public List<ContentItem> Items { get; set; } = new List<ContentItem>();
    }

    /// <summary>An item of a dashboard page, e.g. a figure or a notice.</summary>
    public class ContentItem
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
