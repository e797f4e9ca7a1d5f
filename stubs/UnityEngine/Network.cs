// Stand-in for the Unity engine's legacy networking: the types and calls the multiplayer scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkConnectionError { NoError = 0, IncorrectParameters = -5, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18, ConnectionFailed = 15, CreateSocketOrThreadFailure = -1 }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum MasterServerEvent { RegistrationFailedNoServer = 2, RegistrationSucceeded = 3, HostListReceived = 4 }
	public enum ConnectionTesterStatus { Error = -2, Undetermined = -1, PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4, LimitedNATPunchthroughPortRestricted = 5, LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7, NATpunchthroughAddressRestrictedCone = 8 }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed }

	public struct NetworkPlayer
	{
		internal int id;
		public NetworkPlayer(int id) { this.id = id; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return id.ToString(); }
	}

	public struct NetworkViewID
	{
		internal int ownerId, id;
		public NetworkPlayer owner { get { return new NetworkPlayer(ownerId); } }
		public bool isMine { get { return ownerId == Network.player.id; } }
		public override string ToString() { return ownerId + ":" + id; }
	}

	/// <summary>
	/// No members here; Unity's NetworkMessageInfo carries the sender, the timestamp and the
	/// networkView of the message.
	/// </summary>
	public struct NetworkMessageInfo { }

	public class HostData
	{
		public string gameName;
		public string[] ip;
		public int port;
	}

	public class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public NetworkViewID viewID;
		public bool isMine { get { return viewID.isMine; } }
		public NetworkPlayer owner { get { return viewID.owner; } }
		public void RPC(string name, RPCMode mode, params object[] args) { NetworkPeer.Rpc(this, name, mode, null, args); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { NetworkPeer.Rpc(this, name, RPCMode.Others, target, args); }
	}

	// Serializes values one after the other; the reader takes them back in the same order.
	public class BitStream
	{
		internal readonly List<object> values = new List<object>();
		internal int read;
		public bool isWriting { get; internal set; }
		public bool isReading { get { return !isWriting; } }
		void Pass<T>(ref T v)
		{
			if (isWriting) values.Add(v);
			else if (read < values.Count) v = (T)Convert.ChangeType(values[read++], typeof(T));
		}
		public void Serialize(ref bool v) { Pass(ref v); }
		public void Serialize(ref int v) { Pass(ref v); }
		public void Serialize(ref Vector3 v) { float x = v.x, y = v.y, z = v.z; Pass(ref x); Pass(ref y); Pass(ref z); v = new Vector3(x, y, z); }
		public void Serialize(ref Quaternion q) { float x = q.x, y = q.y, z = q.z, w = q.w; Pass(ref x); Pass(ref y); Pass(ref z); Pass(ref w); q = new Quaternion(x, y, z, w); }
	}

	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(NetworkPeer.MyId); } }
		public static bool isServer { get { return NetworkPeer.IsServer; } }
		public static bool isClient { get { return NetworkPeer.IsClient; } }
		/// <summary>
		/// These are fixed answers: never a public address, and a connection test that is finished
		/// at once with a connectable public IP. Unity's test reports Undetermined until it
		/// finishes.
		/// </summary>
		public static bool HavePublicAddress() { return false; }
		public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.PublicIPIsConnectable; }
		public static ConnectionTesterStatus TestConnectionNAT() { return ConnectionTesterStatus.PublicIPIsConnectable; }
		/// <summary>
		/// useNat is ignored here; in Unity it turns on NAT punchthrough for the server.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int port, bool useNat) { return NetworkPeer.Listen(connections, port); }
		public static NetworkConnectionError Connect(string ip, int port) { return NetworkPeer.Connect(ip, port); }
		public static NetworkConnectionError Connect(string[] ip, int port) { return NetworkPeer.Connect(ip[0], port); }
		public static NetworkConnectionError Connect(HostData host) { return NetworkPeer.Connect(host.ip[0], host.port); }
		public static void Disconnect() { NetworkPeer.Disconnect(); }
		/// <summary>
		/// group is ignored here; in Unity it sets the network group of the new object.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) { return NetworkPeer.Instantiate(prefab, position, rotation); }
		public static void RemoveRPCs(NetworkPlayer p) { NetworkPeer.RemoveRPCs(p); }
		public static void DestroyPlayerObjects(NetworkPlayer p) { NetworkPeer.DestroyPlayerObjects(p); }
	}

	public static class MasterServer
	{
		public static void RegisterHost(string type, string name) { NetworkPeer.RegisterHost(type, name); }
		public static void UnregisterHost() { NetworkPeer.UnregisterHost(); }
		public static void RequestHostList(string type) { NetworkPeer.RequestHostList(type); }
		public static HostData[] PollHostList() { return NetworkPeer.PollHostList(); }
		public static void ClearHostList() { NetworkPeer.ClearHostList(); }
	}

	public class Ping
	{
		int measured = -1;
		public Ping(string address) { NetworkPeer.StartPing(this, address); }
		internal void Done(int ms) { measured = ms; }
		public bool isDone { get { return measured >= 0; } }
		public int time { get { return measured; } }
	}
}
