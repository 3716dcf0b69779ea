/*
 * Extracts a zip archive into persistentDataPath, either directly or after rebuilding it from
 * base64 part files. UnZip returns early when the target folder already exists; that folder is the
 * path with '.zip' and '/zip' removed.
 */
using UnityEngine;
using System.IO;
using System;

public static class Zipper
{
	const int FILESIZE = 30 * 1024;

	public static void SliceZip (string name)
	{
	}

	public static void Zip (string name)
	{
	}

	public static void UnZip (string path, int splitcnt = 0)
	{

		if (Directory.Exists (path.Replace (".zip", string.Empty).Replace ("/zip", string.Empty))) {
			return;
		}

		if (splitcnt == 0) {
			ZipUtil.Unzip (path, Application.persistentDataPath);
		} else {
			
			//ファイル名のみ
			string name = Path.GetFileName (path).Replace (".zip", string.Empty);
			//フォルダまでのパス名のみ
			string dir = Path.GetDirectoryName (path);
			byte[] wbts = new byte[1];
			// Parts name_1.downloadfile up to name_N.downloadfile, in the same folder as path, are
			// base64-decoded and appended in order; the first part replaces the initial buffer
			// outright.
			for (int i = 0; i < splitcnt; i++) {
				string path2 = string.Format (dir + "/" + name + "_{0}.downloadfile", i + 1);
				byte[] bts = Convert.FromBase64String (File.ReadAllText (path2));
				int l = wbts.Length;
				Array.Resize (ref wbts, wbts.Length + bts.Length);
				if (i == 0) {
					wbts = bts;
				} else {
					Array.Copy (bts, 0, wbts, l, bts.Length);
				}
			}
			string wname = dir + "/" + name + ".zip";
			Debug.Log (wname);
			File.WriteAllBytes (wname, wbts);
			Debug.Log ("Write Success");
			// The part files are deleted only after the unzip returns without throwing; any
			// exception is swallowed and returns, leaving the parts and the rebuilt zip in place.
			try {
				ZipUtil.Unzip (wname, Application.persistentDataPath);
				for (int i = 0; i < splitcnt; i++) {
					string path2 = string.Format (dir + "/" + name + "_{0}.downloadfile", i + 1);
					File.Delete (path2);
				}
			} catch (Exception) {
				return;
			}
			Debug.Log ("Unzip Success");
		}
	}
}
