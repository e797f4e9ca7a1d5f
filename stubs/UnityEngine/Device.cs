// Stand-in for the Unity engine's device services: one id for this machine, and the Android bridge
// answering the locale's country code and the user's name.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return ThisDevice.Id; } }
	}

	public static class iPhoneSettings
	{
		public static string uniqueIdentifier { get { return ThisDevice.Id; } }
	}

	static class ThisDevice
	{
		internal static string Id { get { return (Environment.MachineName + "-" + Environment.UserName).ToLowerInvariant(); } }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public class AndroidJavaObject
	{
		public T Call<T>(string method, params object[] args)
		{
			object r = null;
			if (method == "getLocaleCountryCode") r = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			else if (method == "getUserName") r = Environment.UserName;
			return (T)r;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string name) { }
		public T CallStatic<T>(string method, params object[] args) { return (T)(object)new AndroidJavaObject(); }
	}
}
