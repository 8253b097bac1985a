/*
 * Registers itself with ParticleController for its whole lifetime, assigns materials to its
 * particle pieces by type, and lets the server trigger a particle burst on every client. On client
 * start, each piece is given its array position as its index. The server calls RpcAndDoPlay, which
 * writes that index into an RpcPlay message. Each client reads the index back and plays the first
 * piece whose index matches.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ParticleObject : NetworkBehaviour
{
	#region Public

	public ParticlePiece[] m_tParticlePieces;

	#endregion


	#region MonoBehaviour Methods

	void Awake()
	{
		ParticleController.Instance.AddParticleSpawner(this);
	}

	void OnDestroy()
	{
		ParticleController.Instance.RemoveParticleSpawner(this);
	}

	#endregion

	#region NetworkBehaviour Methods

	public override void OnStartClient ()
	{
		for ( int i = 0; i < m_tParticlePieces.Length; ++i )
		{
			// Play matches against these values, so they must be set before any play request
			// arrives.
			m_tParticlePieces[i].ParticleIndex = i;
		}
	}

	#endregion


	#region Public Functions

	public void SetProperties(Material i_tCloudMaterial, Material i_tCrowdMaterial, Material i_tWaterMaterial, Material i_tBushMaterial)
	{
		foreach ( ParticlePiece tParticlePiece in m_tParticlePieces )
		{
			// A null material hides that piece, and types outside the four listed keep their
			// current material.
			switch ( tParticlePiece.m_eParticleType )
			{
				case EParticleType.Cloud :
					tParticlePiece.SetMaterial(i_tCloudMaterial);
					break;
					
				case EParticleType.Crowd :
					tParticlePiece.SetMaterial(i_tCrowdMaterial);
					break;

				case EParticleType.Water :
					tParticlePiece.SetMaterial(i_tWaterMaterial);
					break;

				case EParticleType.Bush :
					tParticlePiece.SetMaterial(i_tBushMaterial);
					break;

				default :
					break;
			}
		}
	}

	[Server]
	public void RpcAndDoPlay(int i_iParticleIndex)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void ParticleObject::RpcAndDoPlay(System.Int32)' called on client");
			return;
		}

		CallRpcPlay(i_iParticleIndex);
	}

	[ClientRpc]
	void RpcPlay (int i_iParticleIndex)
	{
		Play(i_iParticleIndex);
	}

	void Play(int i_iParticleIndex)
	{
		for ( int i = 0; i < m_tParticlePieces.Length; ++i )
		{
			if ( m_tParticlePieces[i].ParticleIndex == i_iParticleIndex )
			{
				m_tParticlePieces[i].Play();
				// Stops at the first match, so if two pieces shared an index, only the first would
				// play.
				break;
			}
		}
	}

	#endregion

	void UNetVersion ()
	{
	}

	protected static void InvokeRpcRpcPlay(NetworkBehaviour obj, NetworkReader reader)
	{
		// Runs on receiving clients and reads the packed index in the same position CallRpcPlay
		// wrote it.
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPlay called on server.");
			return;
		}
		((ParticleObject)obj).RpcPlay((int)reader.ReadPackedUInt32());
	}

	public void CallRpcPlay(int i_iParticleIndex)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPlay called on client.");
			return;
		}
		// Layout is two short header values, the RPC hash, this object's netId, then the index as
		// a packed uint; an index of -1 is sent as 4294967295 and casts back to -1.
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPlay);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)i_iParticleIndex);
		base.SendRPCInternal(networkWriter, 0, "RpcPlay");
	}

	private static int kRpcRpcPlay = 530338671;

	static ParticleObject ()
	{
		// Maps the RPC hash to InvokeRpcRpcPlay so that incoming RpcPlay messages reach this type.
		NetworkBehaviour.RegisterRpcDelegate(typeof(ParticleObject), kRpcRpcPlay, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlay));
		NetworkCRC.RegisterBehaviour("ParticleObject", 0);
	}

	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		// Returning false reports no state changes, so nothing is synced apart from the RPC.
		bool retVal = false;
		return retVal;
	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
	}
}
