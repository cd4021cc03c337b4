/*
 * Static switches fixed at type initialization: Release mirrors Debug, MinutesAsSeconds follows
 * Test, and SilentTesting follows Debug.
 */
namespace Ubersleep.Droid
{
	public static class We
	{
		public static class Are
		{
			public static bool Test = false;
			public static bool Debug = false;
			public static bool Release = !Debug;
		}
		
		public static class Have
		{
			public static bool MinutesAsSeconds = Are.Test;
			public static bool SilentTesting = Are.Debug;
			public static bool DisabledSnooze = false;
		}
	}
}
