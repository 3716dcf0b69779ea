// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy) and for the Android device's Java classes that the game names, each a small
// C# replacement: the zipper (real zip and unzip), Intent and the share sheet (print what they
// would share), the telephony manager, the background notification service, and the Java side
// of the IgawDisplayAd banner (answers through the listener proxy).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly JavaObject target;

		public AndroidJavaObject(string className, params object[] args) : this(JavaObject.Create(className, args)) { }

		internal AndroidJavaObject(JavaObject target) { this.target = target; }

		public void Call(string methodName, params object[] args) { target.Call(methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(target.Call(methodName, args)); }

		public void CallStatic(string methodName, params object[] args) { target.Call(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(target.Call(methodName, args)); }

		public T GetStatic<T>(string fieldName) { return Wrap<T>(target.Get(fieldName)); }

		public T Get<T>(string fieldName) { return Wrap<T>(target.Get(fieldName)); }

		static T Wrap<T>(object value)
		{
			if (value is JavaObject) return (T)(object)new AndroidJavaObject((JavaObject)value);
			return (T)value;
		}

		/// <summary>
		/// The body is empty in this stub, unlike Unity, where Dispose releases the reference to
		/// the Java object.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaObject.Create(className, null)) { }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

		// The Java side calls the C# method of the same name, private ones too.
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			m.Invoke(this, args);
			return null;
		}
	}

	internal abstract class JavaObject
	{
		internal static JavaObject Create(string className, object[] args)
		{
			switch (className) {
				case "com.tsw.zipper": return new JavaZipper();
				case "android.content.Intent": return new JavaIntent();
				case "com.unity3d.player.UnityPlayer": return new JavaUnityPlayer();
				case "com.sylaria.adlibrary.IntentGP": return new JavaIntentGP();
				case "android.telephony.TelephonyManager": throw new InvalidOperationException("TelephonyManager has no public constructor");
				case "com.ikusei.androidnotification.IkuseiNotification": return JavaNotificationService.instance;
				case "com.igaworks.displayad.unity.IgawDisplayAdBannerPlugin": return new JavaIgawBanner();
			}
			throw new InvalidOperationException("No Java class " + className + " on this device");
		}

		internal virtual object Call(string method, object[] args)
		{
			throw new MissingMethodException(GetType().Name, method);
		}

		internal virtual object Get(string field)
		{
			throw new MissingFieldException(GetType().Name, field);
		}
	}

	internal class JavaZipper : JavaObject
	{
		internal override object Call(string method, object[] args)
		{
			if (method == "unzip") {
				using (ZipArchive zip = ZipFile.OpenRead((string)args[0])) {
					foreach (ZipArchiveEntry entry in zip.Entries) {
						string path = Path.Combine((string)args[1], entry.FullName);
						if (entry.FullName.EndsWith("/")) { Directory.CreateDirectory(path); continue; }
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						entry.ExtractToFile(path, true);
					}
				}
				return null;
			}
			if (method == "zip") {
				using (ZipArchive zip = ZipFile.Open((string)args[0], ZipArchiveMode.Create)) {
					foreach (string file in (string[])args[1]) zip.CreateEntryFromFile(file, Path.GetFileName(file));
				}
				return null;
			}
			return base.Call(method, args);
		}
	}

	internal class JavaIntent : JavaObject
	{
		internal string action;
		internal string type;
		internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		internal override object Get(string field)
		{
			if (field == "ACTION_SEND") return "android.intent.action.SEND";
			return base.Get(field);
		}

		internal override object Call(string method, object[] args)
		{
			switch (method) {
				case "setAction": action = (string)args[0]; return this;
				case "setType": type = (string)args[0]; return this;
				// The extra is kept only as text through Convert.ToString, unlike Android's
				// Intent, which keeps each extra with its own type.
				case "putExtra": extras[(string)args[0]] = Convert.ToString(args[1]); return this;
			}
			return base.Call(method, args);
		}
	}

	internal class JavaUnityPlayer : JavaObject
	{
		internal override object Get(string field)
		{
			if (field == "currentActivity") return new JavaActivity();
			return base.Get(field);
		}
	}

	internal class JavaActivity : JavaObject
	{
		internal override object Call(string method, object[] args)
		{
			if (method == "startActivity") {
				JavaIntent intent = (JavaIntent)((AndroidJavaObject)args[0]).target;
				string text;
				intent.extras.TryGetValue("android.intent.extra.TEXT", out text);
				Host.Print("[Share sheet] " + intent.action + " " + intent.type + ": " + text);
				return null;
			}
			if (method == "getSystemService" && (string)args[0] == "phone") return new JavaTelephonyManager();
			return base.Call(method, args);
		}
	}

	internal class JavaIntentGP : JavaObject
	{
		internal override object Call(string method, object[] args)
		{
			if (method == "Share") {
				Host.Print("[Share sheet] " + args[0] + " image: " + args[1] + " facebook: " + args[2] + " line: " + args[3]);
				return null;
			}
			return base.Call(method, args);
		}
	}

	internal class JavaTelephonyManager : JavaObject
	{
		internal override object Call(string method, object[] args)
		{
			if (method == "getDeviceId") return SystemInfo.deviceUniqueIdentifier;
			return base.Call(method, args);
		}
	}

	// The background service: startService keeps the state and the time; stopService answers
	// "seconds,have1|have2|...,prod,sumprod,maxprod,energy" with the production of the seconds
	// that passed at the speed it was given.
	internal class JavaNotificationService : JavaObject
	{
		internal static readonly JavaNotificationService instance = new JavaNotificationService();
		int[] have = new int[0];
		double maxprod, speed, prod;
		float energy, damage;
		DateTime started = DateTime.UtcNow;

		internal override object Call(string method, object[] args)
		{
			if (method == "startService") {
				have = (int[])args[0];
				maxprod = (double)args[2];
				speed = (double)args[3];
				prod = (double)args[4];
				energy = (float)args[5];
				damage = (float)args[6];
				started = DateTime.UtcNow;
				Host.Print("[Notification] background service started");
				return null;
			}
			if (method == "stopService") {
				double seconds = (DateTime.UtcNow - started).TotalSeconds;
				double made = speed * seconds;
				double now = prod + made;
				float left = System.Math.Max(0f, energy - damage * (float)seconds);
				CultureInfo c = CultureInfo.InvariantCulture;
				return string.Join(",", new string[] {
					seconds.ToString("0.###", c), string.Join("|", have.Select(h => h.ToString(c)).ToArray()),
					now.ToString("0.#", c), made.ToString("0.#", c), System.Math.Max(maxprod, now).ToString("0.#", c), left.ToString(c) });
			}
			return base.Call(method, args);
		}
	}

	internal class JavaIgawBanner : JavaObject
	{
		AndroidJavaProxy listener;

		internal override object Call(string method, object[] args)
		{
			switch (method) {
				case "createBannerView": listener = (AndroidJavaProxy)args[2]; return null;
				case "startBannerAd":
					Host.Print("[IgawDisplayAd] banner " + args[0] + " loaded");
					if (listener != null) listener.Invoke("AdLoadSuccess", new object[0]);
					return null;
				case "pauseBannerAd":
				case "stopBannerAd": return null;
				case "setVisibility": Host.Print("[IgawDisplayAd] banner visible " + args[0]); return null;
			}
			return base.Call(method, args);
		}
	}
}
