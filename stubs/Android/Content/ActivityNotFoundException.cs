// Stand-in for Android's ActivityNotFoundException: no installed app handles the intent started.
namespace Android.Content
{
    public partial class ActivityNotFoundException : System.Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
