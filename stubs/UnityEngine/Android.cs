// Stand-in for Unity's bridge to Java on an Android device (no device here, not rebuilt): the Unity
// player's current activity, whose app folders are folders on this machine, and the paths of those
// folders. Any other class, field or method throws.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>The stand-in device's app folders, set by the host; a null external folder means no
	/// external storage is mounted, so getExternalFilesDir gives null.</summary>
	public static class AndroidDevice
	{
		public static string FilesDir = Path.Combine(Path.GetTempPath(), "android-device", "files");
		public static string ExternalFilesDir = Path.Combine(Path.GetTempPath(), "android-device", "external", "files");
	}

	public class AndroidJavaObject : IDisposable
	{
		private protected readonly string m_className;
		private readonly string m_path;   // the path of a java.io.File

		internal AndroidJavaObject(string className, string path)
		{
			m_className = className;
			m_path = path;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object result;
			switch (m_className + "." + methodName)
			{
				case "android.app.Activity.getFilesDir":
					result = Folder(AndroidDevice.FilesDir);
					break;
				case "android.app.Activity.getExternalFilesDir":
					result = Folder(AndroidDevice.ExternalFilesDir);
					break;
				case "java.io.File.getCanonicalPath":
					result = Path.GetFullPath(m_path);
					break;
				case "java.io.File.getAbsolutePath":
					result = Path.Combine(Directory.GetCurrentDirectory(), m_path);
					break;
				default:
					throw NoSuch(methodName);
			}
			return (T)result;
		}

		public void Dispose()
		{
		}

		private protected Exception NoSuch(string member)
		{
			return new InvalidOperationException("No " + m_className + "." + member + " on the stand-in device");
		}

		// The app folder as a java.io.File, made on first use as Android does; null when absent.
		private static AndroidJavaObject Folder(string path)
		{
			if (path == null)
				return null;
			Directory.CreateDirectory(path);
			return new AndroidJavaObject("java.io.File", path);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (m_className != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
				throw NoSuch(fieldName);
			return (T)(object)new AndroidJavaObject("android.app.Activity", null);
		}
	}
}
