using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>A page of a Content menu entry: one content container of the data set.</summary>
    public class DashboardContentViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private string _title;
        private List<ContentItem> _items = new List<ContentItem>();

        public DashboardContentViewModel(LocalStore store)
        {
            _store = store;
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public List<ContentItem> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// The request's parameter "containerId": the container's id as JSON (e.g. "5"). The view model
        /// loader calls it with the request's parameter of the same name.
        /// </summary>
        public void Init(string containerId)
        {
            int id;
            try
            {
                id = JsonConvert.DeserializeObject<int>(containerId ?? "");
            }
            catch (JsonException)
            {
                return;
            }
            var container = _store.ReadDataSet().MenuItems.SelectMany(m => m.Containers).FirstOrDefault(c => c.Id == id);
            if (container == null)
                return;
            Title = container.Name;
            Items = container.Items;
        }
    }
}
