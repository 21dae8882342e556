// Stand-in for the Unity engine's networking (UNet), with no transport. The host says which peer
// an object plays (isLocalPlayer, isServer); a Command or ClientRpc call is a plain call on the
// object where it is made, and what the other peer sends reaches the object through
// GameObject.SendMessage.
using System;

namespace UnityEngine.Networking
{
	public class NetworkConnection { }

	public class NetworkBehaviour : MonoBehaviour
	{
		public bool isLocalPlayer { get; set; }
		public bool isServer { get; set; }
		/// <summary>No connection exists without a transport.</summary>
		public NetworkConnection connectionToClient => null;
		public NetworkConnection connectionToServer => null;
		public virtual int GetNetworkChannel() => Channels.DefaultReliable;
		public virtual float GetNetworkSendInterval() => 0.1f;
	}

	public class Channels
	{
		public const int DefaultReliable = 0;
		public const int DefaultUnreliable = 1;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
		public int channel;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute
	{
		public int channel;
	}
}
