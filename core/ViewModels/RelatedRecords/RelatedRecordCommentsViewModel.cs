/*
 * Copies a related record's title and comment lines in Prepare for a dialog to show.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>A record's comments, read in a dialog.</summary>
    public class RelatedRecordCommentsViewModel : MvxViewModel<RelatedRecord>
    {
        public string Title { get; private set; }

        public List<string> Comments { get; private set; } = new List<string>();

        public override void Prepare(RelatedRecord record)
        {
            Title = record.Title;
            // Null comments keep the empty list, so Comments is never null after Prepare.
            Comments = record.Comments ?? Comments;
        }
    }
}
