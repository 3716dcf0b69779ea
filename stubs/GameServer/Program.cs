// Stands in for the game server at http://game-server.example/spapp (VelriNex.Server's
// addresses). The game reaches it through http_proxy, so requests come in proxy form for any
// host name. Loopback only; one log line a request on stdout; runs until killed.
//
//   mono GameServer.exe PORT [DATA_DIR [STATE_DIR]]
//
// Under /spapp/: download.php (the data file that the form's filename names), time.php (Unix
// seconds), time_format.php (Japan time), magicdisciple/zip/Img/slice.txt and
// Img_K.downloadfile (Img/ zipped, in Base64 parts), magicdisciple/Img/<file> (one art file,
// e.g. screenshot.png), magicdisciple/magicdisciple_x.txt (the settings, for DownloadText),
// magicdiscipleAndroid/chip_api.php, local_to_server.php, server_to_local.php (signed with
// ServerManager.EncryptRJ256; "NG" on a bad key). Anything else is 404.
//
// DATA_DIR holds the settings file magicdisciple_x.txt and the Img/ folder; by default it is
// the nearest folder above the exe that holds magicdisciple_x.txt (this project's folder).
// STATE_DIR is where chips.txt (chips per uid) is written; by default DATA_DIR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;

public static class Program
{
	const string SettingsFile = "magicdisciple_x.txt";
	const string StateFile = "chips.txt";
	const int SliceSize = 30 * 1024;

	// ServerManager.sKy and sIV: the signature key is EncryptRJ256(sKy, sIV, uid+pass+time+"sylaria").
	const string sKy = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE";
	const string sIV = "YOUR_32_BYTE_ENCRYPTION_IV_HERE_";

	static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	static string dataDir;
	static string statePath;
	static List<string> slices = new List<string>();
	static Dictionary<string, int> chips = new Dictionary<string, int>();

	public static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: mono GameServer.exe PORT [DATA_DIR [STATE_DIR]]");
			return 2;
		}
		dataDir = Path.GetFullPath(args.Length > 1 ? args[1] : FindDataDir());
		string stateDir = Path.GetFullPath(args.Length > 2 ? args[2] : dataDir);
		Directory.CreateDirectory(stateDir);
		statePath = Path.Combine(stateDir, StateFile);
		LoadChips();
		MakeSlices();

		// Mono's HttpListener matches a prefix against the request's host, and only "*" or "+"
		// match any host; both bind every address, so other callers are refused below.
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + port + "/");
		try
		{
			listener.Start();
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("cannot listen on port " + port + ": " + e.Message);
			return 1;
		}
		Console.WriteLine("GameServer on 127.0.0.1:" + port + " data " + dataDir + " state " + statePath
			+ " Img slices " + slices.Count);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				Handle(context);
			}
			catch (Exception e)
			{
				Console.WriteLine("error " + e);
				try
				{
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
				catch (Exception) { }
			}
		}
	}

	static string FindDataDir()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, SettingsFile)))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		}
		return dir ?? AppDomain.CurrentDomain.BaseDirectory;
	}

	/// <summary>
	/// Zips Img/ (entries Img/&lt;path&gt;) and cuts the bytes into at least two parts of at most
	/// 30 KiB, each Base64 text on its own, as Zipper.UnZip joins them.
	/// </summary>
	static void MakeSlices()
	{
		string img = Path.Combine(dataDir, "Img");
		MemoryStream ms = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
		{
			if (Directory.Exists(img))
			{
				string[] files = Directory.GetFiles(img, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					string name = "Img/" + file.Substring(img.Length + 1).Replace('\\', '/');
					ZipArchiveEntry entry = zip.CreateEntry(name);
					using (Stream s = entry.Open())
					{
						byte[] bytes = File.ReadAllBytes(file);
						s.Write(bytes, 0, bytes.Length);
					}
				}
			}
		}
		byte[] all = ms.ToArray();
		int size = Math.Min(SliceSize, (all.Length + 1) / 2);
		for (int i = 0; i < all.Length; i += size)
		{
			slices.Add(Convert.ToBase64String(all, i, Math.Min(size, all.Length - i)));
		}
	}

	static void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;
		if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
		{
			Console.WriteLine("refused " + request.RemoteEndPoint);
			response.StatusCode = 403;
			response.Close();
			return;
		}
		Dictionary<string, string> form = ReadForm(request);
		string path = request.Url.AbsolutePath;
		int status = 200;
		string type = "text/plain; charset=utf-8";
		byte[] body = null;

		if (path.StartsWith("/spapp/"))
		{
			path = path.Substring("/spapp/".Length);
		}
		else
		{
			path = string.Empty;
		}

		if (path == "download.php")
		{
			string file = DataFile(Get(form, "filename"));
			if (file != null) body = File.ReadAllBytes(file);
		}
		else if (path == "time.php")
		{
			body = Text(Now().ToString());
		}
		else if (path == "time_format.php")
		{
			// Japan time, as the game's UNIX_EPOCH (09:00 UTC) reads the server's seconds.
			body = Text(DateTime.UtcNow.AddHours(9).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
		}
		else if (path == "magicdisciple/zip/Img/slice.txt")
		{
			body = Text(slices.Count.ToString());
		}
		else if (path.StartsWith("magicdisciple/zip/Img/Img_") && path.EndsWith(".downloadfile"))
		{
			int k;
			string n = path.Substring("magicdisciple/zip/Img/Img_".Length);
			n = n.Substring(0, n.Length - ".downloadfile".Length);
			if (int.TryParse(n, out k) && k >= 1 && k <= slices.Count) body = Text(slices[k - 1]);
		}
		else if (path.StartsWith("magicdisciple/Img/"))
		{
			// Single art files, e.g. Img/screenshot.png (the share picture title.png).
			string rel = path.Substring("magicdisciple/".Length);
			string file = Path.GetFullPath(Path.Combine(dataDir, rel));
			if (!rel.Contains("..") && File.Exists(file))
			{
				body = File.ReadAllBytes(file);
				type = file.EndsWith(".png") ? "image/png" : "application/octet-stream";
			}
		}
		else if (path == "magicdisciple/" + SettingsFile)
		{
			// For ServerManager.DownloadText: "key,value" lines.
			string file = DataFile(SettingsFile);
			if (file != null) body = File.ReadAllBytes(file);
		}
		else if (path == "magicdiscipleAndroid/chip_api.php")
		{
			body = Text(ChipApi(form));
		}
		else if (path == "magicdiscipleAndroid/local_to_server.php")
		{
			body = Text(LocalToServer(form));
		}
		else if (path == "magicdiscipleAndroid/server_to_local.php")
		{
			body = Text(ServerToLocal(form));
		}

		if (body == null)
		{
			status = 404;
			body = Text("Not Found");
		}
		string reply = type.StartsWith("text/") && body.Length <= 40 ? Encoding.UTF8.GetString(body) : body.Length + " bytes";
		Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + request.HttpMethod + " " + request.Url.AbsolutePath
			+ (form.ContainsKey("ac") ? " ac=" + form["ac"] : string.Empty) + " -> " + status + " " + reply);
		response.StatusCode = status;
		response.ContentType = type;
		response.ContentLength64 = body.Length;
		response.OutputStream.Write(body, 0, body.Length);
		response.OutputStream.Close();
	}

	/// <summary>
	/// "OK|chip|dc|time": applies dc (refused below 0); "car" adds what the offer wall earned,
	/// none here. The server grants nothing itself, so the reply's dc is 0.
	/// </summary>
	static string ChipApi(Dictionary<string, string> form)
	{
		if (!Signed(form)) return "NG";
		string uid = Get(form, "uid");
		int dc = 0;
		int.TryParse(Get(form, "dc"), out dc);
		int earned = 0;
		int chip = GetChip(uid) + dc + earned;
		if (chip < 0) return "NG";
		SetChip(uid, chip);
		return "OK|" + chip + "|0|" + Now();
	}

	static string LocalToServer(Dictionary<string, string> form)
	{
		int chip;
		if (!Signed(form) || !int.TryParse(Get(form, "chip"), out chip) || chip < 0) return "NG";
		SetChip(Get(form, "uid"), chip);
		return "OK";
	}

	static string ServerToLocal(Dictionary<string, string> form)
	{
		if (!Signed(form)) return "NG";
		return GetChip(Get(form, "uid")).ToString();
	}

	static bool Signed(Dictionary<string, string> form)
	{
		string text = Get(form, "uid") + Get(form, "pass") + Get(form, "time") + "sylaria";
		// A "+" of the Base64 key sent unescaped arrives as a space.
		return Get(form, "key").Replace(' ', '+') == EncryptRJ256(sKy, sIV, text);
	}

	/// <summary>
	/// As ServerManager.EncryptRJ256: Rijndael with a 256-bit block, CBC, zero padding, Base64.
	/// </summary>
	static string EncryptRJ256(string key, string iv, string text)
	{
		RijndaelManaged rijndael = new RijndaelManaged();
		rijndael.Padding = PaddingMode.Zeros;
		rijndael.Mode = CipherMode.CBC;
		rijndael.KeySize = 256;
		rijndael.BlockSize = 256;
		ICryptoTransform encryptor = rijndael.CreateEncryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv));
		MemoryStream ms = new MemoryStream();
		CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		cs.Write(bytes, 0, bytes.Length);
		cs.FlushFinalBlock();
		return Convert.ToBase64String(ms.ToArray());
	}

	static int GetChip(string uid)
	{
		int chip;
		return chips.TryGetValue(uid, out chip) ? chip : 0;
	}

	/// <summary>
	/// Keeps chips.txt as "uid TAB chip" lines.
	/// </summary>
	static void SetChip(string uid, int chip)
	{
		chips[uid] = chip;
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, int> pair in chips)
		{
			sb.Append(pair.Key).Append('\t').Append(pair.Value).Append('\n');
		}
		File.WriteAllText(statePath, sb.ToString());
	}

	static void LoadChips()
	{
		if (!File.Exists(statePath)) return;
		foreach (string line in File.ReadAllLines(statePath))
		{
			string[] t = line.Split('\t');
			int chip;
			if (t.Length == 2 && int.TryParse(t[1], out chip)) chips[t[0]] = chip;
		}
	}

	/// <summary>
	/// A plain file name in the data folder (not the chips state), or null.
	/// </summary>
	static string DataFile(string name)
	{
		if (name == string.Empty || name != Path.GetFileName(name) || name.StartsWith(".")) return null;
		string file = Path.Combine(dataDir, name);
		if (!File.Exists(file) || Path.GetFullPath(file) == statePath) return null;
		return file;
	}

	/// <summary>
	/// The query and an application/x-www-form-urlencoded body.
	/// </summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		string text = request.Url.Query.TrimStart('?');
		if (request.HasEntityBody)
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				text += "&" + reader.ReadToEnd();
			}
		}
		foreach (string pair in text.Split('&'))
		{
			if (pair == string.Empty) continue;
			int eq = pair.IndexOf('=');
			string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? string.Empty : Decode(pair.Substring(eq + 1));
		}
		return form;
	}

	static string Decode(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	static string Get(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : string.Empty;
	}

	static long Now()
	{
		return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}

	static byte[] Text(string s)
	{
		return Encoding.UTF8.GetBytes(s);
	}
}
