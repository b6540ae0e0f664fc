// Stand-in for UnityEngine's legacy networking (Unity 4 API): server and clients live in this one process; RPCs are direct calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkConnectionError
	{
		NoError = 0,
		ConnectionFailed = 15
	}

	public enum RPCMode
	{
		Others = 1
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}

	public struct NetworkPlayer
	{
		int index;

		internal NetworkPlayer(int index)
		{
			this.index = index;
		}

		public string guid
		{
			get { return "player" + index; }
		}

		public override string ToString()
		{
			return index.ToString();
		}
	}

	public struct NetworkViewID
	{
		int id;

		internal NetworkViewID(int id)
		{
			this.id = id;
		}

		public static NetworkViewID unassigned
		{
			get { return new NetworkViewID(0); }
		}

		public override bool Equals(object other)
		{
			return other is NetworkViewID && ((NetworkViewID)other).id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return "ViewID " + id;
		}
	}

	public sealed class HostData
	{
		public string[] ip;
		public int port;
	}

	public static class Network
	{
		static List<NetworkPlayer> clients = new List<NetworkPlayer>();
		static int serverPort;
		static int lastViewID;
		static int lastPlayer;

		public static bool isServer { get; private set; }

		public static bool isClient { get; private set; }

		public static NetworkPlayer[] connections
		{
			get { return clients.ToArray(); }
		}

		/// <summary>
		/// connections and useNat are ignored and no socket is opened: the server is only these
		/// flags in this process, where Unity listens on the port.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			serverPort = listenPort;
			Send("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		// Any address reaches the server started in this process, if the port matches.
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			if (!isServer || remotePort != serverPort)
			{
				Send("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				return NetworkConnectionError.NoError;
			}
			NetworkPlayer client = new NetworkPlayer(++lastPlayer);
			clients.Add(client);
			isClient = true;
			Send("OnConnectedToServer", null);
			Send("OnPlayerConnected", client);
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData hostData)
		{
			return Connect(hostData.ip != null && hostData.ip.Length > 0 ? hostData.ip[0] : "", hostData.port);
		}

		/// <summary>
		/// Always false here; Unity reports whether the machine has a public address.
		/// </summary>
		public static bool HavePublicAddress()
		{
			return false;
		}

		public static NetworkViewID AllocateViewID()
		{
			return new NetworkViewID(++lastViewID);
		}

		/// <summary>
		/// timeout is ignored and no message is sent to any object here; Unity sends
		/// OnDisconnectedFromServer after a disconnect.
		/// </summary>
		public static void Disconnect(int timeout = 200)
		{
			clients.Clear();
			isServer = false;
			isClient = false;
		}

		// Sends a message to every scene GameObject (no receiver needed).
		static void Send(string message, object value)
		{
			foreach (Object found in Object.FindObjectsOfType(typeof(GameObject)))
			{
				GameObject go = (GameObject)found;
				if (value == null)
					go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				else
					go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class NetworkView : Behaviour
	{
		public NetworkViewID viewID;

		// Calls the [RPC] method of that name once on each script of this GameObject; every mode delivers once here.
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			bool found = false;
			foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = FindRPC(script.GetType(), name, args.Length);
				if (method == null)
					continue;
				found = true;
				method.Invoke(script, args);
			}
			if (!found)
				Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + gameObject.name + "'");
		}

		static MethodInfo FindRPC(Type type, string name, int argCount)
		{
			for (; type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == name && method.GetParameters().Length == argCount && method.IsDefined(typeof(RPC), false))
						return method;
				}
			}
			return null;
		}
	}
}
