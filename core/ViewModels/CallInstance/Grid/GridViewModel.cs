using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Forms;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid
{
    /// <summary>A row of a grid's question or item list.</summary>
    public class GridRow : MvxNotifyPropertyChanged
    {
        private bool _isHighlighted;

        public int Id { get; set; }

        public string Title { get; set; }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                if (SetProperty(ref _isHighlighted, value))
                    RaisePropertyChanged(nameof(Label));
            }
        }

        public string Label => (IsHighlighted ? "> " : "") + Title;
    }

    /// <summary>Opens a grid pane: the question (or item) Id of the form, and the grid items the filters leave.</summary>
    public record GridPane(int CallId, int FormId, int Id, IReadOnlyList<int> ItemIds);

    /// <summary>
    /// A grid form's list screen: its rows open a pane, and its items are narrowed by an attribute filter or a
    /// scanned barcode until reset.
    /// </summary>
    public abstract class GridViewModel : BaseCallInstanceViewModel, IMvxViewModel<FormRequest>, IDisposable
    {
        private string _filterAttribute;
        private string _appliedAttribute;
        private string _scannedCode;
        private bool _filterDialogVisible;
        private bool _isFilterSet;

        protected GridViewModel(LocalStore store) : base(store)
        {
            OpenCommand = new MvxCommand<GridRow>(row => Open(row.Id));
            ApplyFilterCommand = new MvxCommand(() =>
            {
                _appliedAttribute = string.IsNullOrWhiteSpace(FilterAttribute) ? null : FilterAttribute.Trim();
                FilterDialogVisible = false;
                ApplyFilters();
            });
            ResetCallFilterCommand = new MvxCommand(() =>
            {
                _appliedAttribute = _scannedCode = FilterAttribute = null;
                ApplyFilters();
            });
        }

        public Form Form { get; private set; }

        public MvxObservableCollection<GridRow> Rows { get; } = new MvxObservableCollection<GridRow>();

        public IMvxCommand<GridRow> OpenCommand { get; }

        /// <summary>The attribute the dialog filters the items by.</summary>
        public string FilterAttribute
        {
            get => _filterAttribute;
            set => SetProperty(ref _filterAttribute, value);
        }

        /// <summary>The attributes the grid's items have, for the filter dialog.</summary>
        public string AttributeChoices => "Attributes: " + string.Join(", ", Form.Items.SelectMany(i => i.Attributes).Distinct());

        public bool FilterDialogVisible
        {
            get => _filterDialogVisible;
            set => SetProperty(ref _filterDialogVisible, value);
        }

        public bool IsFilterSet
        {
            get => _isFilterSet;
            private set => SetProperty(ref _isFilterSet, value);
        }

        public IMvxCommand ApplyFilterCommand { get; }

        public IMvxCommand ResetCallFilterCommand { get; }

        /// <summary>The grid items the filters leave, in the form's order.</summary>
        protected List<GridItem> VisibleItems => Form.Items
            .Where(i => _appliedAttribute == null || i.Attributes.Contains(_appliedAttribute, StringComparer.OrdinalIgnoreCase))
            .Where(i => _scannedCode == null || i.Barcode == _scannedCode).ToList();

        public void Prepare(FormRequest request)
        {
            SetCall(request.CallId);
            Form = Store.ReadDataSet().Forms.FirstOrDefault(f => f.Id == request.FormId) ?? new Form { Id = request.FormId };
        }

        /// <summary>Fills the list once the screen is up; a tablet opens the first row beside it.</summary>
        public void OnAndroidViewCreated()
        {
            LoadRows();
            if (DeviceHelper.IsTabletIdiom)
                _ = ShowFirstListElement();
            else
                SetFirstListElementHighlighted();
        }

        /// <summary>Loads the dialog's field with the filter in force before the dialog shows.</summary>
        public void InitialFilterHydration()
        {
            FilterAttribute = _appliedAttribute;
            FilterDialogVisible = true;
        }

        /// <summary>Keeps the grid items whose barcode is the scanned code.</summary>
        public void FilterGridItemsFromBarcodeScan(string code)
        {
            _scannedCode = code.Trim();
            ApplyFilters();
        }

        public Task ShowFirstListElement() => Rows.Count > 0 ? Open(Rows[0].Id) : Task.CompletedTask;

        public void SetFirstListElementHighlighted()
        {
            for (var i = 0; i < Rows.Count; i++)
                Rows[i].IsHighlighted = i == 0;
        }

        /// <summary>Tells the related-record lists to reload after a record was deleted.</summary>
        public void BroadcastReloadNewRelatedRecordData() => Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ReloadRelatedRecordsMessage(this));

        public void Close() => Navigation.Close(this);

        /// <summary>Drops the rows and the filters as the screen is left.</summary>
        public void Dispose()
        {
            _appliedAttribute = _scannedCode = null;
            Rows.Clear();
        }

        protected abstract void LoadRows();

        protected abstract Task Open(int id);

        /// <summary>The filters changed: the rows and any open pane follow.</summary>
        protected virtual void FiltersChanged() => LoadRows();

        private void ApplyFilters()
        {
            IsFilterSet = _appliedAttribute != null || _scannedCode != null;
            FiltersChanged();
        }
    }
}
