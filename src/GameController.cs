/*
 * Sets up the game at launch and keeps the lists through which cameras, coin controllers, levels
 * and players are reset or shown together. Awake makes sure a saved player choice exists and fixes
 * frame settings. Start adds the local player, preferring a saved offer choice over the normal
 * one. Throughout, an empty string and the text "None" both mean no choice and fall back to the
 * default player. The lists change only through the Add and Remove methods.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameController : MonoBehaviour
{
	public NetworkManagerController m_tNetworkManagerController;
	List<CameraController> m_tCameraControllers;
	List<CoinController> m_tCoinControllers;
	List<LevelController> m_tLevelControllers;
	List<Player> m_tPlayers;

	public string m_sDefaultPlayer;
	public int m_iDefaultIndex;


	public static GameController Instance
	{
		get;
		private set;
	}

	void Awake()
	{
		// Writing the default back here lets Start's read of the player key find the default
		// instead of an empty value.
		string sPlayerData = SaveData.Instance.GetString(ESaveDataKeyString.Player, string.Empty);
		if (string.IsNullOrEmpty(sPlayerData)
			|| string.Compare(sPlayerData, "None") == 0)
		{
			SaveData.Instance.SetString(ESaveDataKeyString.Player, m_sDefaultPlayer);
		}
		// The app stops running while unfocused, and the frame rate is capped at 60.
		Application.runInBackground = false;
		Application.targetFrameRate = 60;

		// The lists are created before Instance is published, so anything registering through
		// Instance finds them ready.
		m_tCameraControllers = new List<CameraController>();
		m_tCoinControllers = new List<CoinController>();
		m_tLevelControllers = new List<LevelController>();
		m_tPlayers = new List<Player>();
		Instance = this;
	}

	void Start()
	{
		UI_Controller.Instance.CheckEndOffer(false);
		string sOfferPlayerData = SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty);

		// Is there no offer player data?
		if (string.IsNullOrEmpty(sOfferPlayerData)
			|| string.Compare(sOfferPlayerData, "None") == 0)
		{
			string sPlayerData = SaveData.Instance.GetString(ESaveDataKeyString.Player, string.Empty);
			AddPlayer(sPlayerData);
		}
		else
		{
			AddPlayer(sOfferPlayerData);		
		}
	}

	public void ReplacePlayer(string i_sPlayer)
	{
		// Is player data invalid or invised?
		if (string.IsNullOrEmpty(i_sPlayer)
			|| string.Compare(i_sPlayer, "None") == 0)
		{
			// Only slot 0 is replaced, with the same fallback to the default as AddPlayer.
			LocalPlayerController.Instance.ReplaceLocalPlayer(0, string.Empty, m_sDefaultPlayer);
		}
		else
		{
			LocalPlayerController.Instance.ReplaceLocalPlayer(0, string.Empty, i_sPlayer);
		}
		LocalPlayerController.Instance.TellServerToAddPlayers();
	}

	public void AddPlayer(string i_sPlayer)
	{
		// Is player data invalid or invised?
		if (string.IsNullOrEmpty(i_sPlayer)
			|| string.Compare(i_sPlayer, "None") == 0)
		{
			LocalPlayerController.Instance.AddLocalPlayer(string.Empty, m_sDefaultPlayer);
		}
		else
		{
			LocalPlayerController.Instance.AddLocalPlayer(string.Empty, i_sPlayer);
		}
	}

	public void ResetScores()
	{
		foreach (Player tPlayer in m_tPlayers)
		{
			tPlayer.ResetScore();
		}
	}

	public void FakeInput()
	{
		foreach (Player tPlayer in m_tPlayers)
		{
			tPlayer.FakeInput();
		}
    }

    public void Restart()
    {
        foreach (CameraController tCameraController in m_tCameraControllers)
        {
            tCameraController.ReInit();
        }
        foreach (CoinController tCoinController in m_tCoinControllers)
        {
            tCoinController.ReInit();
        }
        foreach (LevelController tLevelController in m_tLevelControllers)
        {
            tLevelController.ReInit();
        }
        foreach (Player tPlayer in m_tPlayers)
        {
            tPlayer.ReInit(true);
        }
    }

    /// <summary>
    /// Hiding deactivates the player objects but keeps them in the list, so Restart and score
    /// resets still reach them.
    /// </summary>
    public void HidePlayers()
    {
        foreach (Player tPlayer in m_tPlayers)
        {
            tPlayer.gameObject.SetActive(false);
        }
    }

    public void ShowPlayers()
    {
        foreach (Player tPlayer in m_tPlayers)
        {
            tPlayer.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Removing an object that isn't listed does nothing, while adding one twice lists it twice, so
	/// Restart would reinitialise it twice.
	/// </summary>
	public void RemoveCameraController(CameraController i_tCameraController)
	{
		m_tCameraControllers.Remove(i_tCameraController);
	}

	public void RemoveCoinController(CoinController i_tCoinController)
	{
		m_tCoinControllers.Remove(i_tCoinController);
	}

	public void RemoveLevelController(LevelController i_tLevelController)
	{
		m_tLevelControllers.Remove(i_tLevelController);
	}

	public void RemovePlayer(Player i_tPlayer)
	{
		m_tPlayers.Remove(i_tPlayer);
	}

	public void AddCameraController(CameraController i_tCameraController)
	{
		m_tCameraControllers.Add(i_tCameraController);
	}

	public void AddCoinController(CoinController i_tCoinController)
	{
		m_tCoinControllers.Add(i_tCoinController);
	}

	public void AddLevelController(LevelController i_tLevelController)
	{
		m_tLevelControllers.Add(i_tLevelController);
	}

	public void AddPlayer(Player i_tPlayer)
	{
		m_tPlayers.Add(i_tPlayer);
	}
}
