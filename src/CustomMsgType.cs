/*
 * Defines custom network message type codes that sit just above the networking library's highest
 * built-in code.
 */
using UnityEngine.Networking;

public static class CustomMsgType
{
	public const short ReplacePlayer = MsgType.Highest + 1;
	
	public const short SyncMessage = MsgType.Highest + 2;
}
