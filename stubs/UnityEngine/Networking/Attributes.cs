// Stand-in for UNet's (UnityEngine.Networking) attributes, NetworkCRC, MsgType and NetworkInstanceId.
// Unity's weaver would rewrite methods marked with these attributes; there is no weaver here, so the
// attributes only mark the code, and the scripts' own guards (isServer, NetworkServer.active) do the work.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

    /// <summary>A field the server owns; with a hook, the hook is called with each new value (see NetworkServer).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    /// <summary>The scripts that use the network, with their channel, as registered by their static constructors.</summary>
    public static class NetworkCRC
    {
        static readonly Dictionary<string, int> ms_tScripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel) { ms_tScripts[name] = channel; }
    }

    public static class MsgType
    {
        public const short Rpc = 2;
        public const short Command = 5;
        /// <summary>The last built-in message type; a game's own types come after it.</summary>
        public const short Highest = 47;
    }

    /// <summary>The id the server gives a spawned object; 0 is not spawned.</summary>
    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }

        public uint Value { get; }

        public bool IsEmpty() { return Value == 0; }

        public override string ToString() { return Value.ToString(); }
    }
}
