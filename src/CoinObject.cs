using UnityEngine;
using UnityEngine.Networking;


/// <summary>
/// Server-owned coin group; the server rolls each piece's chance and tells clients by index which
/// pieces to show or hide.
/// </summary>
public class CoinObject : NetworkBehaviour
{
	public CoinPiece[] m_tCoinPieces;


	private float m_fTimer;


	[ServerCallback]
	public override void OnNetworkDestroy()
	{
		if (!NetworkServer.active)
		{
			return;
		}

		// Are we the server?
		if (isServer)
		{
			// Remove us
			CoinController.Instance.RemoveCoinObject(this);
		}
	}

	[Server]
	public override void OnStartServer()
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void CoinObject::OnStartServer()' called on client");
			return;
		}
		// Are we the server?
		if (isServer)
		{
			// Register ourselves
			CoinController.Instance.AddCoinObjet(this);
		}
	}

	public override void OnStartClient()
	{
		// Every piece starts hidden on clients and takes its array position as its index, which
		// the show and hide RPCs use to find it.
		for (int i = 0; i < m_tCoinPieces.Length; i++)
		{
			m_tCoinPieces[i].gameObject.SetActive(false);
			m_tCoinPieces[i].CoinIndex = i;
		}
	}

	[ServerCallback]
	public void DoUpdate()
	{
		if (!NetworkServer.active)
		{
			return;
		}

		// Are we server?
		if (isServer)
		{
			// Are we playing?
			if (NetworkGameController.Instance.IsPlaying())
			{
				// The timer only advances while a round is playing, so paused time does not move
				// the coin chance curves along.
				m_fTimer += Time.deltaTime;
			}
		}
	}

	[Server]
	void OnNetworkObjectPoolSpawn()
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void CoinObject::OnNetworkObjectPoolSpawn()' called on client");
			return;
		}
		// Calculate ourselves
		CalculateCoinSpawns();
	}

	[Server]
	void CalculateCoinSpawns()
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void CoinObject::CalculateCoinSpawns()' called on client");
			return;
		}
		// Every piece gets an explicit show or hide each roll, so a piece shown by an earlier roll
		// is hidden again when its roll fails. The array position is sent, the index each client
		// gives the piece in OnStartClient, as a dedicated server never runs OnStartClient.
		for (int i = 0; i < m_tCoinPieces.Length; i++)
		{
			if (m_tCoinPieces[i].CalculateSpawn(m_fTimer))
			{
				RpcAndDoShow(i);
			}
			else
			{
				RpcAndDoHide(i);
			}
		}
	}

	[Server]
	public void RpcAndDoHide(int i_iCoinIndex)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void CoinObject::RpcAndDoHide(System.Int32)' called on client");
			return;
		}
		RpcHide(i_iCoinIndex);
	}

	[ClientRpc]
	void RpcHide(int i_iCoinIndex)
	{
		Hide(i_iCoinIndex);
	}

	/// <summary>
	/// Runs on each client; an index matching no piece does nothing.
	/// </summary>
	void Hide(int i_iCoinIndex)
	{
		foreach (CoinPiece tCoin in m_tCoinPieces)
		{
			if (tCoin.CoinIndex == i_iCoinIndex)
			{
				tCoin.gameObject.SetActive(false);
				break;
			}
		}
	}

	[Server]
	public void RpcAndDoShow(int i_iCoinIndex)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void CoinObject::RpcAndDoShow(System.Int32)' called on client");
			return;
		}
		RpcShow(i_iCoinIndex);
	}

	[ClientRpc]
	void RpcShow(int i_iCoinIndex)
	{
		Show(i_iCoinIndex);
	}

	void Show(int i_iCoinIndex)
	{
		foreach (CoinPiece tCoin in m_tCoinPieces)
		{
			if (tCoin.CoinIndex == i_iCoinIndex)
			{
				tCoin.gameObject.SetActive(true);
				break;
			}
		}
	}

	[Server]
	public void ReInit()
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning("[Server] function 'System.Void CoinObject::ReInit()' called on client");
			return;
		}
		// Zeroing the timer restarts every piece's chance curve from its start on the next roll.
		m_fTimer = 0f;
	}
}
