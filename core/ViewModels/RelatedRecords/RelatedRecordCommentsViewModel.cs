using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>A record's comments, read in a dialog.</summary>
    public class RelatedRecordCommentsViewModel : MvxViewModel<RelatedRecord>
    {
        public string Title { get; private set; }

        public string Commentary { get; private set; }

        public override void Prepare(RelatedRecord record)
        {
            Title = record.Title;
            Commentary = record.Comments.Count == 0 ? "No comments" : string.Join("\n", record.Comments);
        }
    }
}
