// Stand-in for Microsoft.AppCenter (with Analytics and Crashes): starting it records nothing and sends nothing.
using System;

namespace Microsoft.AppCenter
{
	public static partial class AppCenter
	{
		public static void Start(string appSecret, params Type[] services)
		{
		}
	}
}

namespace Microsoft.AppCenter.Analytics
{
	public partial class Analytics
	{
	}
}

namespace Microsoft.AppCenter.Crashes
{
	public partial class Crashes
	{
	}
}
