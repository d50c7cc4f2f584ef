using System;
using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments
{
    /// <summary>A coaching activity the user conducts; kept in the app's folder until its wrap-up is uploaded.</summary>
    public class CoachingActivity
    {
        public int CoachingId { get; set; }
        public string PersonName { get; set; }
        public string Conversation { get; set; }
        /// <summary>The conversation was finished: from then on it is only read.</summary>
        public bool ConversationClosed { get; set; }
        public List<CoachingTopic> Topics { get; set; } = new List<CoachingTopic>();
        public DateTime? SessionDate { get; set; }
        public string WrapUpComment { get; set; }
    }

    /// <summary>A topic worked on in the session, with its form.</summary>
    public class CoachingTopic
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string PositiveNote { get; set; }
        public string DevelopmentNote { get; set; }
    }
}
