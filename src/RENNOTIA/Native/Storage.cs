using UnityEngine;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

namespace RENNOTIA.Native
{
	/// <summary>
	/// Storage paths that are only valid on an Android device, looked up through the current Unity
	/// activity.
	/// </summary>
	public class Storage
	{

		/// <summary>
		/// Gets the native Android internal storage dir.
		/// Warning: internal storage for apps is private and cannot be accessed by other apps for some apis (i.e. Unity's, System.IO's, and any other programming language)
		/// </summary>
		/// <returns>The internal storage path.</returns>
		public static string GetInternalStoragePath ()
		{
		    var path = string.Empty;

		    // The using blocks release the Java references that the JNI bridge holds.
		    using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		    using (var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                path = activity.Call<AndroidJavaObject>("getFilesDir").Call<string>("getCanonicalPath");

		    return path;
		}

		/// <summary>
		/// Gets the native Android external storage dir.
		/// Note: external storage for apps is accessible by other apps for some apis (i.e. Unity's, System.IO's, and any other programming language), but this storage is emulated (erased when app is uninstalled)
		/// </summary>
		/// <returns>The external storage path.</returns>
		public static string	GetExternalStoragePath ()
		{
		    string path = string.Empty;

		    try {
					using (var unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
					using (var activity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity")) {
						// The null argument is cast to object[] so that it goes to Java as one
						// null type argument, which gives the app's own folder.
						path = activity.Call<AndroidJavaObject> ("getExternalFilesDir", (object[])null).Call<string> ("getAbsolutePath");
					}	
		    } catch (System.Exception e) {
		        // On failure the error is logged and an empty string is returned, so callers must
		        // check for empty.
		        Debug.Log("Error fetching native Android external storage dir: " + e.Message);
		    }

		    return path;
		}
	}

}
