// Stand-in for the Unity engine's network transport. Not connected: no server starts, Connect fails.
using System.Collections.Generic;

namespace UnityEngine
{
	static class NetworkPeer
	{
		internal static int MyId;
		internal static bool IsServer, IsClient;
		internal static NetworkPlayer[] Connections { get { return new NetworkPlayer[0]; } }
		internal static NetworkConnectionError Listen(int connections, int port) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		internal static NetworkConnectionError Connect(string ip, int port) { return NetworkConnectionError.ConnectionFailed; }
		internal static void Disconnect() { }
		internal static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation) { return Object.Instantiate(prefab, position, rotation); }
		internal static void Rpc(NetworkView view, string name, RPCMode mode, NetworkPlayer? target, object[] args) { }
		internal static void RemoveRPCs(NetworkPlayer p) { }
		internal static void DestroyPlayerObjects(NetworkPlayer p) { }
		internal static void RegisterHost(string type, string name) { }
		internal static void UnregisterHost() { }
		internal static void RequestHostList(string type) { }
		internal static HostData[] PollHostList() { return new HostData[0]; }
		internal static void ClearHostList() { }
		internal static void StartPing(Ping p, string address) { }
	}
}
