// Stand-in for the game's online records server: a small HTTP server on 127.0.0.1. It keeps every
// lap NetworkRecords.SendRecord posts (a line each in a plain file: the posted form with the date
// and hour added) and answers LeaderboardManager with the track's best laps, fastest first, eight
// at most, as `name=value;...#end#` records, `player=1` on those sent from the asker's device.
//   dotnet run --project stubs/RecordsServer -- PORT [FILE]   (FILE: ~/.slotcar/records.txt)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class RecordsServer
{
	readonly HttpListener listener = new HttpListener();
	readonly string file;

	public RecordsServer(int port, string file)
	{
		this.file = file;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public static void Main(string[] args)
	{
		string file = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".slotcar", "records.txt");
		RecordsServer s = new RecordsServer(int.Parse(args[0]), file);
		s.listener.Start();
		Console.WriteLine("records server on http://127.0.0.1:" + args[0] + ", records in " + file);
		s.Serve();
	}

	// Serves on a background thread until Stop.
	public RecordsServer Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		return this;
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); }
			catch (Exception) { return; }
			string path = c.Request.Url.AbsolutePath, reply = null;
			try
			{
				string body = new StreamReader(c.Request.InputStream).ReadToEnd();
				if (path.EndsWith("/smLeaderboard.php")) reply = Leaderboard(Form(body));
				else if (path.Contains("/addscore"))
				{
					DateTime now = DateTime.Now;
					body += "&date=" + now.ToString("yyyy-MM-dd") + "&hour=" + now.ToString("HH:mm:ss");
					Row(Form(body), 0, null);
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
					File.AppendAllText(file, body + "\n");
					reply = "";
				}
			}
			catch (Exception) { reply = null; }	// a form without the fields a row needs
			try
			{
				c.Response.StatusCode = reply == null ? 400 : 200;
				byte[] b = Encoding.UTF8.GetBytes(reply ?? "bad request");
				c.Response.OutputStream.Write(b, 0, b.Length);
				c.Response.Close();
			}
			catch (Exception) { }	// stopped, or the client gone, mid-reply
		}
	}

	// The fields of a form-urlencoded body.
	static Dictionary<string, string> Form(string body)
	{
		Dictionary<string, string> f = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			int i = pair.IndexOf('=');
			if (i > 0) f[Unescape(pair.Substring(0, i))] = Unescape(pair.Substring(i + 1));
		}
		return f;
	}

	static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	// LeaderboardManager sends each field escaped, then Base64 (HTRUtils.Encrypt).
	static string Decrypt(Dictionary<string, string> f, string field)
	{
		string v;
		return f.TryGetValue(field, out v) ? Uri.UnescapeDataString(Encoding.UTF8.GetString(Convert.FromBase64String(v))) : null;
	}

	string Leaderboard(Dictionary<string, string> request)
	{
		string track = Decrypt(request, "track"), asker = Decrypt(request, "identifier");
		List<Dictionary<string, string>> laps = (File.Exists(file) ? File.ReadAllLines(file) : new string[0])
			.Select(Form).Where(r => r["track"] == track).OrderBy(r => Seconds(r["score"])).Take(8).ToList();
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < laps.Count; i++) sb.Append(Row(laps[i], i + 1, asker));
		return sb.ToString();
	}

	// A record as Record.PopulateObject reads it; the game escapes the name and country once more.
	static string Row(Dictionary<string, string> r, int position, string asker)
	{
		Seconds(r["score"]);
		return "position=" + position + ";name=" + Uri.UnescapeDataString(r["name"]) + ";best_lap=" + r["score"]
			+ ";car_name=" + r["NomeDaBolha"] + ";chassi_id=" + r["chassi"] + ";engine_id=" + r["motor"] + ";tire_id=" + r["pneu"]
			+ ";country=" + Uri.UnescapeDataString(r["country"]) + ";date_insert=" + r["date"] + ";hour_insert=" + r["hour"]
			+ ";player=" + (r["ip"] == asker ? 1 : 0) + "#end#";
	}

	// A lap as the game writes it, "m:ss.hh", in seconds.
	static double Seconds(string lap)
	{
		int c = lap.IndexOf(':');
		return int.Parse(lap.Substring(0, c)) * 60 + double.Parse(lap.Substring(c + 1), CultureInfo.InvariantCulture);
	}
}
