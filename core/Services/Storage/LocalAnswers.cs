using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zenvinex.Mobile.Fusion.Core.Services.Storage
{
    /// <summary>
    /// A call's answers, kept in its record of LocalStore.OpenCallsFile under "answers" (one entry a form, question
    /// and grid item: {"formId", "questionId", "itemId", "value", "audited"}), so that they go up with the call.
    /// </summary>
    public static class LocalAnswers
    {
        public const string Answers = "answers";

        public static JObject Find(LocalStore store, int callId, int formId, int questionId, int? itemId) =>
            LocalCallRecords.Items(store, callId, Answers).FirstOrDefault(a => Matches(a, formId, questionId, itemId));

        /// <summary>Keeps the value (null clears it), leaving the answer's other fields as they are.</summary>
        public static void Save(LocalStore store, int callId, int formId, int questionId, int? itemId, string field, JToken value)
        {
            LocalCallRecords.Update(store, callId, Answers, items =>
            {
                var answer = items.OfType<JObject>().FirstOrDefault(a => Matches(a, formId, questionId, itemId));
                if (answer == null)
                    items.Add(answer = new JObject { ["formId"] = formId, ["questionId"] = questionId, ["itemId"] = itemId });
                answer[field] = value;
            });
        }

        private static bool Matches(JObject answer, int formId, int questionId, int? itemId) =>
            (int?)answer["formId"] == formId && (int?)answer["questionId"] == questionId && (int?)answer["itemId"] == itemId;
    }
}
