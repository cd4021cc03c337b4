// Stand-in for the Java.Lang and Android.Runtime parts of Mono.Android that the app uses: the base
// object of every platform type, two exceptions, the handle constructor's enum and the resource-id hook.
using System;

namespace Java.Lang
{
	public class Object
	{
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0 }

	public static class ResourceIdManager
	{
		static bool updated;

		/// <summary>Calls the app's Resource.UpdateIdValues once, as Xamarin.Android does.</summary>
		public static void UpdateIdValues()
		{
			if (updated || Host.Current == null)
				return;
			updated = true;
			Host.Current.ResourceType.GetMethod("UpdateIdValues")?.Invoke(null, null);
		}
	}
}

namespace Droid
{
	/// <summary>Stand-in for the resource class of the library named Droid that the app's Resource class assigns to.</summary>
	public class Resource
	{
		public class String
		{
			public static int library_name;
		}
	}
}
