/*
 * Forwards zip and unzip requests to static methods of a Java class through Unity's Android
 * interop, creating a new class handle on each call.
 */
using UnityEngine;

public class ZipUtil {
	public static void Unzip(string zipFilePath, string location) {
		using (AndroidJavaClass z = new AndroidJavaClass("com.tsw.zipper")) {
			z.CallStatic("unzip", zipFilePath, location);
		}
	}
	
	public static void Zip(string zipFileName, params string[] files) {
		using (AndroidJavaClass z = new AndroidJavaClass("com.tsw.zipper")) {
			z.CallStatic("zip", zipFileName, files);
		}
	}
}
