using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard
{
    /// <summary>An entry of the dashboard's menu, from the user's data set.</summary>
    public class ContentMenuItem
    {
        public int Id { get; set; }
        public MenuItemType MenuItemType { get; set; }
        /// <summary>The entry's label in the drawer and the dashboard's title while it is shown.</summary>
        public string Title { get; set; }
        /// <summary>The pages of a Content entry, one tab each.</summary>
        public List<ContentContainer> Containers { get; set; } = new List<ContentContainer>();
    }

    /// <summary>What a dashboard menu entry opens; written by name in the data set.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MenuItemType
    {
        /// <summary>The Home page (sync, upload, and on phones the Apps page).</summary>
        HomeScreen,
        /// <summary>The user's calls.</summary>
        CallFile,
        /// <summary>One page per content container.</summary>
        Content,
        /// <summary>The user's assessment work, on its own screen.</summary>
        Assessments
    }
}
