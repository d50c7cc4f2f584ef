using System.Linq;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>Base of the screens of a call at a target.</summary>
    public abstract class BaseCallInstanceViewModel : MvxViewModel
    {
        protected BaseCallInstanceViewModel(LocalStore store)
        {
            Store = store;
        }

        protected LocalStore Store { get; }

        /// <summary>The target's store reference in FieldView; "" when it has none.</summary>
        public string FieldviewStoreReference(int targetId)
        {
            var target = Store.Read<DataSet>(LocalStore.DataSetFile)?.Targets?.FirstOrDefault(t => t.Id == targetId);
            return target?.FieldViewStoreReference ?? "";
        }
    }
}
