/*
 * Tests the networked setup around the race: lobby buttons and status readouts, the automatic
 * single-player host without the lobby, and syncing of the local player's transform. LocalPlayer
 * takes the first active Player flagged local. Synced reads a private instance field of its
 * NetworkSyncTransform by reflection, so a test sees the last values the sync recorded. CameraX
 * tells whether the race scrolls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NetworkTests : SceneTest
{
    static float CameraX() { return Camera.main.transform.position.x; }

    static Player LocalPlayer() { return Host.AllActive<Player>().First(p => p.isLocalPlayer); }

    static object Synced(string i_sField)
    {
        NetworkSyncTransform tSync = LocalPlayer().GetComponent<NetworkSyncTransform>();
        // GetField returns null for a name that doesn't match a private instance field, and
        // GetValue then throws.
        return typeof(NetworkSyncTransform).GetField(i_sField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tSync);
    }

    [Fact]
    public void LobbyStartsEachModeShowsTheReadoutsAndDisconnectBringsTheButtonsBack()
    {
        // With the lobby option, the title adds the three network buttons and a NotConnected
        // status, and no host starts by itself.
        Load(o => o.Lobby = true);
        string sShown = Host.Show();
        Assert.Contains("buttons: Start, Store, Options, Leaderboards, NoAds, DailyReward, SinglePlayer, Broadcast, Listen", sShown);
        Assert.Contains("text Status: Status: NotConnected", sShown);
        Assert.DoesNotContain("[network] host started", Printed());

        // Broadcasting hosts a race whose camera scrolls even while the tutorial shows.
        Click("Broadcast");
        Host.Wait(0.5f);
        Assert.Contains("[network] broadcasting started", Printed());
        Click("Start");
        float fCamera = CameraX();
        Host.Wait(1f);
        sShown = Host.Show();
        Assert.Contains("text TutorialTrot", sShown);
        Assert.True(CameraX() > fCamera + 0.3f);
        Assert.Contains("buttons: Disconnect", sShown);
        // Every readout shows while hosting: game state, the horse's position after the start jump
        // to 2, its name, state and score, the status and the ping.
        Assert.Contains("text GameState: Game State: Playing", sShown);
        Assert.Contains("text PlayerTransform: Player Transform: Position = ((2.0, 0.0, 0.0))", sShown);
        Assert.Contains("text PlayerName: Player Name: HorseClassic", sShown);
        Assert.Contains("text PlayerState: Player State: Alive", sShown);
        Assert.Contains("text PlayerScore: Player Score: 2", sShown);
        Assert.Contains("text Status: Status: Broadcasting", sShown);
        Assert.Contains("text Ping: Ping: 0", sShown);

        // A readout whose flag is cleared hides at the next update.
        NetworkUIManager.Instance.m_bPing = false;
        Host.Wait(0.1f);
        Assert.DoesNotContain("text Ping:", Host.Show());

        // Disconnecting stops broadcasting and leaves only the three network buttons.
        Click("Disconnect");
        Host.Wait(0.1f);
        Assert.Contains("[network] broadcasting stopped", Printed());
        Assert.Contains("buttons: SinglePlayer, Broadcast, Listen", Host.Show());

        // Listening hears nothing until a host is heard; it is joined, and unreachable here. A joining
        // client could make the horses and every networked section the host spawns.
        Assert.Equal("Water, Bush, CoinSection, Stand, Sky, HorseClassic, HorseCandy, HorseSnowy, HorseToys, HorseChess",
            string.Join(", ", NetworkManagerController.Instance.spawnPrefabs.Select(p => p.name)));
        Click("Listen");
        Host.Wait(1f);
        Assert.Contains("text Status: Status: Listening", Host.Show());
        // Calling OnReceivedBroadcast directly acts as a heard host. The status goes to
        // Connecting, then the client fails within a second and the lobby returns to NotConnected.
        NetworkDiscoveryController.Instance.OnReceivedBroadcast("127.0.0.1", "HELLO");
        Host.Wait(0.1f);
        Assert.Contains("text Status: Status: Connecting", Host.Show());
        Host.Wait(1f);
        string sPrinted = Printed();
        Assert.Contains("[network] client started, connecting to 127.0.0.1:7777", sPrinted);
        Assert.Contains("[network] client could not reach 127.0.0.1:7777", sPrinted);
        sShown = Host.Show();
        Assert.Contains("buttons: SinglePlayer, Broadcast, Listen", sShown);
        Assert.Contains("text Status: Status: NotConnected", sShown);

        // SinglePlayer starts a local host and reports its own status.
        Click("SinglePlayer");
        Host.Wait(0.5f);
        Assert.Contains("[network] host started", Printed());
        Assert.Contains("text Status: Status: SinglePlayer", Host.Show());
    }

    [Fact]
    public void WithoutTheLobbySinglePlayerStartsItselfAndTheCameraWaitsForTheTutorial()
    {
        Load();
        // Without the lobby, a host starts at load and no network button or readout shows.
        Assert.Contains("[network] host started", Printed());
        string sShown = Host.Show();
        Assert.DoesNotContain("SinglePlayer", sShown);
        Assert.DoesNotContain("text Status:", sShown);
        Assert.DoesNotContain("text GameState:", sShown);

        Click("Start");
        float fCamera = CameraX();
        Host.Wait(1f);
        Assert.Contains("text TutorialTrot", Host.Show());
        // Here the camera holds, to two decimals, until the first tap ends the tutorial.
        Assert.Equal(fCamera, CameraX(), 2);
        Host.Tap(false);
        Host.Wait(0.5f);
        Assert.True(CameraX() > fCamera);
    }

    [Fact]
    public void SyncSendsPastEachThresholdAndARespawnSnapsIt()
    {
        Load();
        // The race ends off screen; the respawn behind the game over drops the queued glides.
        Click("Start");
        Host.Wait(1f);
        Host.Tap(false);
        // Fourteen seconds without another tap let the horse leave the screen and reach the game
        // over.
        Host.Wait(14f);
        Assert.Contains("GameOverScreen", Host.Show());
        Assert.Equal(Vector2.zero, (Vector2)Synced("m_vPosition"));
        Assert.All((List<Vector2>)Synced("m_tPositionList"), v => Assert.Equal(Vector2.zero, v));

        Transform tPlayer = LocalPlayer().transform;
        // Changes of 0.5 degrees, 0.005 scale and 0.005 position stay below the send thresholds.
        // After 0.1 s the synced values are still zero rotation, unit scale and zero position.
        tPlayer.localEulerAngles = new Vector3(0f, 0f, 0.5f);
        tPlayer.localScale = new Vector3(1.005f, 1f, 1f);
        tPlayer.localPosition = new Vector3(0.005f, 0f, 0f);
        Host.Wait(0.1f);
        Assert.Equal(0f, (float)Synced("m_fRotation"));
        Assert.Equal(new Vector2(1f, 1f), (Vector2)Synced("m_vScale"));
        Assert.Equal(Vector2.zero, (Vector2)Synced("m_vPosition"));

        // Changes of 2 degrees, 0.5 scale and 0.5 position pass the thresholds and are recorded;
        // the rotation is compared to 3 decimals.
        tPlayer.localEulerAngles = new Vector3(0f, 0f, 2f);
        tPlayer.localScale = new Vector3(1.5f, 1f, 1f);
        tPlayer.localPosition = new Vector3(0.5f, 0f, 0f);
        Host.Wait(0.1f);
        Assert.Equal(2f, (float)Synced("m_fRotation"), 3);
        Assert.Equal(new Vector2(1.5f, 1f), (Vector2)Synced("m_vScale"));
        Assert.Equal(new Vector2(0.5f, 0f), (Vector2)Synced("m_vPosition"));
    }
}
