using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard
{
    /// <summary>An entry of the dashboard's menu, from the user's data set.</summary>
    public class ContentMenuItem
    {
        public int Id { get; set; }
        public MenuItemType MenuItemType { get; set; }
    }

    /// <summary>What a dashboard menu entry opens; written by name in the data set.</summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MenuItemType
    {
        HomeScreen,
        CallFile
    }
}
