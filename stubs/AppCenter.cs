// Stand-in for Microsoft.AppCenter.Analytics, an analytics service that is not to be had here: events
// are dropped.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
	public static class Analytics
	{
		public static void TrackEvent(string name, IDictionary<string, string> properties = null)
		{
		}
	}
}
