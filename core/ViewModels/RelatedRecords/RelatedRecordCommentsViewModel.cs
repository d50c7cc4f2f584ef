using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>The comments dialog: the parameter is the record's comments, shown as they are.</summary>
    public class RelatedRecordCommentsViewModel : MvxViewModel<List<string>>
    {
        public List<string> Comments { get; private set; } = new List<string>();

        public override void Prepare(List<string> comments) => Comments = comments ?? Comments;
    }
}
