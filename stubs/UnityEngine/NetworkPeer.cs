// Stand-in for the Unity engine's network transport, over TCP on this machine (127.0.0.1). A server
// peer (player 0) and its clients (1, 2, ...); clients talk to the server only and it passes their
// messages on. Network.Instantiate makes the prefab of that name on every peer with the owner's view
// ids; RPCs go to a mode or to one player; the server keeps the Instantiates and buffered RPCs and
// sends them to each later joiner; each frame the owner of an observed view sends its state. Scene
// views are known by their path. Messages are handled at the top of each frame (Engine.FrameStart).
// The MasterServer is a folder of registered games, a file each, shared by the peers of this
// machine: the setting UNITY_MASTERSERVER, by default ~/.slotcar/masterserver. Ping sends an ICMP echo.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	static class NetworkPeer
	{
		enum Msg : byte { Hello, Refuse, Inst, Rpc, State, DestroyOwner, Bye }

		class Conn
		{
			public int id;
			public TcpClient tcp;
			public BinaryWriter w;
			public bool open = true;
		}

		// -1 while not connected, so that no view is this peer's.
		internal static int MyId = -1;
		internal static bool IsServer, IsClient;
		static TcpListener listener;
		static int limit, port, nextPlayer, nextView, session;
		static bool closing;
		// The server's clients, or the client's server.
		static readonly List<Conn> conns = new List<Conn>();
		// What the server sends each joiner: Instantiates and buffered RPCs, with their sender.
		static readonly List<KeyValuePair<int, byte[]>> buffer = new List<KeyValuePair<int, byte[]>>();
		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static HostData[] hostList = new HostData[0];
		static string registered;

		static NetworkPeer() { Engine.FrameStart += Pump; }

		static void Pump()
		{
			Action a;
			while (inbox.TryDequeue(out a))
			{
				try { a(); }
				catch (Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message + " (network)"); }
			}
			SendStates();
		}

		// An event from another thread, dropped if the session it belongs to has ended.
		static void Post(int s, Action a) { inbox.Enqueue(() => { if (s == session) a(); }); }

		internal static NetworkConnectionError Listen(int connections, int listenPort)
		{
			if (IsServer || conns.Count > 0) return NetworkConnectionError.AlreadyConnectedToServer;
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			try
			{
				l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				l.Start();
			}
			catch (SocketException) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
			listener = l;
			IsServer = true;
			MyId = 0;
			limit = connections;
			port = listenPort;
			nextPlayer = 1;
			int s = session;
			Background(() =>
			{
				try { while (true) { TcpClient c = l.AcceptTcpClient(); Post(s, () => Accept(c)); } }
				catch (Exception) { }
			});
			Post(s, () => Broadcast("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		static void Accept(TcpClient c)
		{
			Conn k = Open(c, nextPlayer);
			if (conns.Count >= limit)
			{
				Send(k, Encode(Msg.Refuse, (int)NetworkConnectionError.TooManyConnectedPlayers));
				c.Close();
				return;
			}
			nextPlayer++;
			conns.Add(k);
			Send(k, Encode(Msg.Hello, k.id));
			foreach (KeyValuePair<int, byte[]> b in buffer) Send(k, b.Value);
			Broadcast("OnPlayerConnected", new NetworkPlayer(k.id));
		}

		static bool Local(string address, out IPAddress a)
		{
			if (address == "localhost") { a = IPAddress.Loopback; return true; }
			return IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a);
		}

		// Answers ConnectionFailed at once when nothing listens there (only this machine is reached).
		internal static NetworkConnectionError Connect(string ip, int connectPort)
		{
			if (IsServer || conns.Count > 0) return NetworkConnectionError.AlreadyConnectedToServer;
			IPAddress a;
			TcpClient c = new TcpClient();
			try
			{
				if (Local(ip, out a))
				{
					c.Connect(a, connectPort);
					conns.Add(Open(c, 0));
					return NetworkConnectionError.NoError;
				}
			}
			catch (SocketException) { }
			c.Close();
			Post(session, () => Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
			return NetworkConnectionError.ConnectionFailed;
		}

		static Conn Open(TcpClient c, int id)
		{
			c.NoDelay = true;
			Conn k = new Conn { id = id, tcp = c, w = new BinaryWriter(c.GetStream()) };
			int s = session;
			Background(() =>
			{
				BinaryReader r = new BinaryReader(c.GetStream());
				try
				{
					while (true)
					{
						int n = r.ReadInt32();
						byte[] m = r.ReadBytes(n);
						if (m.Length < n) break;
						Post(s, () => Receive(k, m));
					}
				}
				catch (Exception) { }
				Post(s, () => Closed(k, false));
			});
			return k;
		}

		static void Background(ThreadStart run)
		{
			Thread t = new Thread(run);
			t.IsBackground = true;
			t.Start();
		}

		static void Send(Conn k, byte[] m)
		{
			if (!k.open) return;
			try
			{
				k.w.Write(m.Length);
				k.w.Write(m);
				k.w.Flush();
			}
			catch (Exception) { }
		}

		// To every client but one (the server passing a client's message on), or to the server.
		static void SendOn(Conn from, byte[] m)
		{
			foreach (Conn c in conns.ToArray()) if (c != from) Send(c, m);
		}

		static void Receive(Conn k, byte[] m)
		{
			object[] p = Decode(m);
			switch ((Msg)m[0])
			{
				case Msg.Hello:
					MyId = (int)p[0];
					IsClient = true;
					Broadcast("OnConnectedToServer", null);
					break;
				case Msg.Refuse: Failed(k, (NetworkConnectionError)(int)p[0]); break;
				case Msg.Inst:
					Spawn((string)p[2], (int)p[0], (int)p[1], (Vector3)p[3], (Quaternion)p[4]);
					if (IsServer) { SendOn(k, m); buffer.Add(new KeyValuePair<int, byte[]>(k.id, m)); }
					break;
				case Msg.Rpc:
					Route(k, m, (int)p[0], (string)p[1], (string)p[2], (int)p[3], (int)p[4], (object[])p[5]);
					break;
				case Msg.State:
					NetworkView v = FindView((string)p[0]);
					BitStream s = new BitStream();
					s.values.AddRange((object[])p[1]);
					if (v != null && !v.isMine) Serialize(v, s);
					if (IsServer) SendOn(k, m);
					break;
				case Msg.DestroyOwner: DestroyOwned((int)p[0]); break;
				case Msg.Bye: Closed(k, true); break;
			}
		}

		static void Closed(Conn k, bool bye)
		{
			if (!k.open) return;
			k.open = false;
			k.tcp.Close();
			if (IsServer) { if (conns.Remove(k)) Broadcast("OnPlayerDisconnected", new NetworkPlayer(k.id)); }
			else if (!IsClient) Failed(k, NetworkConnectionError.ConnectionFailed);
			else End(bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
		}

		// A connection the server refused or closed before it welcomed this client.
		static void Failed(Conn k, NetworkConnectionError error)
		{
			k.open = false;
			k.tcp.Close();
			conns.Clear();
			session++;
			Broadcast("OnFailedToConnect", error);
		}

		internal static void Disconnect()
		{
			if (closing || (!IsServer && conns.Count == 0)) return;
			foreach (Conn c in conns) Send(c, Encode(Msg.Bye));
			End(NetworkDisconnection.Disconnected);
		}

		// Closes everything; OnDisconnectedFromServer is told while isServer/isClient still say what ended.
		static void End(NetworkDisconnection why)
		{
			foreach (Conn c in conns) { c.open = false; c.tcp.Close(); }
			conns.Clear();
			if (listener != null) listener.Stop();
			listener = null;
			UnregisterHost();
			session++;
			closing = true;
			try { Broadcast("OnDisconnectedFromServer", why); }
			finally
			{
				closing = IsServer = IsClient = false;
				MyId = -1;
				nextView = 0;
				buffer.Clear();
			}
		}

		// Every active script of the scene hears it, as Unity's network messages.
		static void Broadcast(string message, object arg)
		{
			foreach (GameObject g in Engine.Objects.ToArray())
			{
				if (!g.active || g.destroyed || g.prefab) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour) Engine.Call(c, message, arg);
			}
		}

		internal static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation)
		{
			if (!IsServer && !IsClient)
			{
				Debug.Log("Failed Network.Instantiate because we are not connected.");
				return null;
			}
			GameObject g = prefab as GameObject ?? ((Component)prefab).gameObject;
			int id = nextView + 1;
			nextView += g.GetComponentsInChildren<NetworkView>(true).Length;
			byte[] m = Encode(Msg.Inst, MyId, id, g.name, position, rotation);
			SendOn(null, m);
			if (IsServer) buffer.Add(new KeyValuePair<int, byte[]>(0, m));
			GameObject copy = Spawn(g, MyId, id, position, rotation);
			return prefab is GameObject ? copy : copy.GetComponent(prefab.GetType());
		}

		// The prefab of that name kept out of the scene that has a NetworkView, the latest kept first.
		static GameObject Spawn(string name, int owner, int id, Vector3 position, Quaternion rotation)
		{
			for (int i = Prefabs.kept.Count - 1; i >= 0; i--)
			{
				GameObject g = Prefabs.kept[i];
				if (g.name == name && g.GetComponentsInChildren<NetworkView>(true).Length > 0) return Spawn(g, owner, id, position, rotation);
			}
			Debug.Log("Network.Instantiate: no prefab " + name);
			return null;
		}

		static GameObject Spawn(GameObject prefab, int owner, int id, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (GameObject)Object.Instantiate(prefab, position, rotation);
			foreach (NetworkView v in copy.GetComponentsInChildren<NetworkView>(true))
				v.viewID = new NetworkViewID { ownerId = owner, id = id++ };
			return copy;
		}

		static string Key(NetworkView v)
		{
			if (v.viewID.id != 0) return v.viewID.ToString();
			string path = "";
			for (Transform t = v.transform; t != null; t = t.parent) path = "/" + t.name + path;
			return path;
		}

		static NetworkView FindView(string key)
		{
			foreach (GameObject g in Engine.Objects.ToArray())
				if (!g.destroyed && !g.prefab)
					foreach (Component c in g.components)
						if (c is NetworkView && Key((NetworkView)c) == key) return (NetworkView)c;
			return null;
		}

		internal static void Rpc(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args)
		{
			if (!IsServer && !IsClient)
			{
				Debug.Log("Can't send RPC function " + name + " since no connection was started");
				return;
			}
			int how = target.HasValue ? -1 : (int)mode, to = target.HasValue ? target.Value.id : 0;
			string key = Key(view);
			Route(null, Encode(Msg.Rpc, MyId, key, name, how, to, args ?? new object[0]), MyId, key, name, how, to, args ?? new object[0]);
		}

		// An RPC where it starts (from null) or as it arrives: called here if meant for this peer, and
		// on the server passed to the other clients it is meant for, kept if buffered.
		static void Route(Conn from, byte[] m, int sender, string key, string name, int how, int to, object[] args)
		{
			if (how < 0)
			{
				if (to == MyId) Call(key, name, args);
				else if (IsServer) { foreach (Conn c in conns.ToArray()) if (c.id == to) Send(c, m); }
				else if (from == null) SendOn(null, m);
				return;
			}
			RPCMode mode = (RPCMode)how;
			if (from != null || mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && IsServer)) Call(key, name, args);
			if (!IsServer) { if (from == null) SendOn(null, m); return; }
			if (mode == RPCMode.Server) return;
			SendOn(from, m);
			if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) buffer.Add(new KeyValuePair<int, byte[]>(sender, m));
		}

		// Calls the [RPC] methods of that name on the view's object.
		static void Call(string key, string name, object[] args)
		{
			NetworkView v = FindView(key);
			if (v == null) { Debug.Log("RPC " + name + ": no network view " + key); return; }
			bool found = false;
			foreach (Component c in v.gameObject.components.ToArray())
				if (c is MonoBehaviour) found |= Invoke(c, name, args, true);
			if (!found) Debug.Log("RPC " + name + " is in no script of " + v.name);
		}

		static bool Invoke(Component c, string name, object[] args, bool rpc)
		{
			for (Type t = c.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.GetParameters().Length != args.Length || (rpc && mi.GetCustomAttribute<RPC>() == null)) continue;
					try { mi.Invoke(c, args); }
					catch (TargetInvocationException e)
					{
						Exception inner = e.InnerException ?? e;
						Console.WriteLine(inner.GetType().Name + ": " + inner.Message + " (" + c.GetType().Name + "." + name + ")");
						Console.WriteLine(inner.StackTrace);
					}
					return true;
				}
			return false;
		}

		// The owner's state of each observed view, once a frame: a Transform's place, or what the
		// observed script writes in OnSerializeNetworkView.
		static void SendStates()
		{
			if (conns.Count == 0 || (!IsServer && !IsClient)) return;
			foreach (GameObject g in Engine.Objects.ToArray())
			{
				if (!g.active || g.destroyed || g.prefab) continue;
				foreach (Component c in g.components.ToArray())
				{
					NetworkView v = c as NetworkView;
					if (v == null || !v.enabled || !v.observed || v.stateSynchronization == NetworkStateSynchronization.Off || !v.isMine) continue;
					BitStream s = new BitStream { isWriting = true };
					Serialize(v, s);
					if (s.values.Count > 0) SendOn(null, Encode(Msg.State, Key(v), s.values.ToArray()));
				}
			}
		}

		static void Serialize(NetworkView v, BitStream s)
		{
			Transform t = v.observed as Transform;
			if (t == null)
			{
				Invoke(v.observed, "OnSerializeNetworkView", new object[] { s, new NetworkMessageInfo() }, false);
				return;
			}
			Vector3 p = t.position;
			Quaternion q = t.rotation;
			s.Serialize(ref p);
			s.Serialize(ref q);
			if (s.isReading) { t.position = p; t.rotation = q; }
		}

		internal static void RemoveRPCs(NetworkPlayer p) { buffer.RemoveAll(b => b.Key == p.id); }

		internal static void DestroyPlayerObjects(NetworkPlayer p)
		{
			DestroyOwned(p.id);
			if (IsServer) SendOn(null, Encode(Msg.DestroyOwner, p.id));
		}

		static void DestroyOwned(int owner)
		{
			foreach (GameObject g in Engine.Objects.ToArray())
			{
				NetworkView v = g.GetComponent<NetworkView>();
				if (v != null && v.viewID.id != 0 && v.viewID.ownerId == owner) Object.Destroy(g);
			}
		}

		// Messages: the type, then each part tagged with its kind.
		static byte[] Encode(Msg type, params object[] parts)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write((byte)type);
			foreach (object o in parts) Write(w, o);
			return ms.ToArray();
		}

		static void Write(BinaryWriter w, object o)
		{
			if (o == null) w.Write('n');
			else if (o is int) { w.Write('i'); w.Write((int)o); }
			else if (o is float) { w.Write('f'); w.Write((float)o); }
			else if (o is bool) { w.Write('b'); w.Write((bool)o); }
			else if (o is string) { w.Write('s'); w.Write((string)o); }
			else if (o is Vector3) { Vector3 v = (Vector3)o; w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
			else if (o is Quaternion) { Quaternion q = (Quaternion)o; w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
			else if (o is object[])
			{
				object[] a = (object[])o;
				w.Write('a');
				w.Write(a.Length);
				foreach (object e in a) Write(w, e);
			}
			else throw new ArgumentException("a network message cannot carry " + o.GetType().Name);
		}

		static object[] Decode(byte[] m)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(m, 1, m.Length - 1));
			List<object> parts = new List<object>();
			while (r.BaseStream.Position < r.BaseStream.Length) parts.Add(Read(r));
			return parts.ToArray();
		}

		static object Read(BinaryReader r)
		{
			switch (r.ReadChar())
			{
				case 'i': return r.ReadInt32();
				case 'f': return r.ReadSingle();
				case 'b': return r.ReadBoolean();
				case 's': return r.ReadString();
				case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 'q': return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case 'a':
					object[] a = new object[r.ReadInt32()];
					for (int i = 0; i < a.Length; i++) a[i] = Read(r);
					return a;
				default: return null;
			}
		}

		// The MasterServer: a file per registered game in the folder of the setting UNITY_MASTERSERVER.
		static string Folder
		{
			get
			{
				string f = Environment.GetEnvironmentVariable("UNITY_MASTERSERVER");
				return string.IsNullOrEmpty(f) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".slotcar", "masterserver") : f;
			}
		}

		internal static void RegisterHost(string type, string name)
		{
			if (!IsServer)
			{
				Post(session, () => Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationFailedNoServer));
				return;
			}
			UnregisterHost();
			Directory.CreateDirectory(Folder);
			registered = Path.Combine(Folder, type + "." + port + ".host");
			File.WriteAllLines(registered, new[] { name, port.ToString(), Environment.ProcessId.ToString(), limit.ToString() });
			Post(session, () => Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		internal static void UnregisterHost()
		{
			if (registered != null) File.Delete(registered);
			registered = null;
		}

		// The games registered by live processes; the answer comes on the next frame.
		internal static void RequestHostList(string type)
		{
			inbox.Enqueue(() =>
			{
				List<HostData> list = new List<HostData>();
				if (Directory.Exists(Folder))
					foreach (string f in Directory.GetFiles(Folder, type + ".*.host"))
					{
						string[] p;
						try { p = File.ReadAllLines(f); }
						catch (IOException) { continue; }
						if (p.Length < 4) continue;
						if (!Alive(int.Parse(p[2]))) { File.Delete(f); continue; }
						list.Add(new HostData { gameName = p[0], ip = new[] { "127.0.0.1" }, port = int.Parse(p[1]) });
					}
				hostList = list.ToArray();
				Broadcast("OnMasterServerEvent", MasterServerEvent.HostListReceived);
			});
		}

		static bool Alive(int pid)
		{
			try { return !Process.GetProcessById(pid).HasExited; }
			catch (ArgumentException) { return false; }
		}

		internal static HostData[] PollHostList() { return hostList; }
		internal static void ClearHostList() { hostList = new HostData[0]; }

		// An ICMP echo to an address of this machine; the time arrives on a later frame.
		internal static void StartPing(Ping p, string address)
		{
			IPAddress a;
			if (!Local(address, out a)) return;
			System.Net.NetworkInformation.Ping echo = new System.Net.NetworkInformation.Ping();
			echo.SendPingAsync(a, 1000).ContinueWith(t =>
			{
				if (t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && t.Result.Status == System.Net.NetworkInformation.IPStatus.Success)
				{
					int ms = (int)t.Result.RoundtripTime;
					inbox.Enqueue(() => p.Done(ms));
				}
				echo.Dispose();
			});
		}
	}
}
