using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part at run time: the frame loop at 60 frames a second and the typed input (touches,
/// button presses, mouse drags, going to the background).
/// </summary>
public static class Host
{
    /// <summary>Runs the given seconds of frames.</summary>
    public static void Wait(float i_fSeconds)
    {
        int iFrames = Mathf.CeilToInt(i_fSeconds / Engine.FrameTime - 0.001f);
        for (int i = 0; i < iFrames; i++) Engine.Frame();
    }

    static Vector2 TouchPoint(bool i_bRight)
    {
        return new Vector2((i_bRight ? 0.75f : 0.25f) * Screen.width, 0.5f * Screen.height);
    }

    static void Touch(Vector2 i_vPosition, TouchPhase i_ePhase)
    {
        Input.SetTouches(new Touch { fingerId = 0, position = i_vPosition, phase = i_ePhase });
        Engine.Frame();
    }

    /// <summary>A touch on one half of the screen: Began in one frame, Ended in the next.</summary>
    public static void Tap(bool i_bRight)
    {
        Touch(TouchPoint(i_bRight), TouchPhase.Began);
        Touch(TouchPoint(i_bRight), TouchPhase.Ended);
    }

    /// <summary>
    /// A touch that presses the active button of that name: its onClick runs, through the scene's
    /// input module, in the frame the touch ends. Returns false when no such button is shown.
    /// </summary>
    public static bool Click(string i_sName, bool i_bRight = true)
    {
        Button tButton = FindButton(i_sName);
        if (tButton == null) return false;
        Touch(TouchPoint(i_bRight), TouchPhase.Began);
        InputModule.Pressed = tButton;
        Touch(TouchPoint(i_bRight), TouchPhase.Ended);
        return true;
    }

    public static Button FindButton(string i_sName)
    {
        foreach (Button tButton in AllActive<Button>())
        {
            if (tButton.name == i_sName && tButton.enabled) return tButton;
        }
        return null;
    }

    /// <summary>A mouse drag of the given pixels across the middle of the screen, over a few frames.</summary>
    public static void Drag(float i_fPixels)
    {
        Vector2 vStart = new Vector2(0.5f * Screen.width, 0.5f * Screen.height);
        for (int i = 0; i <= 5; i++)
        {
            Input.SetMouse(i < 5, vStart + new Vector2(i_fPixels * Math.Min(i, 4) / 4f, 0f));
            Engine.Frame();
        }
    }

    public static void Pause() { Engine.Broadcast("OnApplicationPause", true); }

    public static void Resume() { Engine.Broadcast("OnApplicationPause", false); }

    /// <summary>The device turns or its window is resized.</summary>
    public static void Resize(int i_iWidth, int i_iHeight) { Screen.SetResolution(i_iWidth, i_iHeight, Screen.dpi); }

    public static void Quit()
    {
        Engine.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
    }

    public static IEnumerable<T> AllActive<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }

    /// <summary>
    /// What the screen shows: the active screens, each active text, the local player's x, state and
    /// score, material and its synced transform, the camera's x, the store's cards (x, colour), the
    /// horse each shown picture holds, the theme (front crowd colour, cloud scale and height,
    /// particle materials), the crowd's reaction and the coin total.
    /// </summary>
    public static string Show()
    {
        List<string> tLines = new List<string>();
        tLines.Add("screens: " + string.Join(", ", AllActive<UI_ActivateBaseScreen>().Select(s => s.name)));
        tLines.Add("buttons: " + string.Join(", ", AllActive<Button>().Where(b => b.enabled).Select(b => b.name)));
        foreach (Text tText in AllActive<Text>())
        {
            if (tText.enabled) tLines.Add(string.Format("text {0}: {1}", tText.name, tText.text.Replace("\n", " ")));
        }
        Player tPlayer = AllActive<Player>().FirstOrDefault(p => p.isLocalPlayer);
        if (tPlayer != null)
        {
            tLines.Add(string.Format("player {0}: x={1:0.00} state={2} score={3} material={4}", tPlayer.name, tPlayer.transform.position.x,
                Private(tPlayer, "m_ePlayerState"), Private(tPlayer, "m_iScore"), tPlayer.m_tHorseRenderer.sharedMaterial?.name));
            NetworkSyncTransform tSync = tPlayer.GetComponent<NetworkSyncTransform>();
            tLines.Add(string.Format("synced: position={0} rotation={1:0.#} scale={2}", Private(tSync, "m_vPosition"), Private(tSync, "m_fRotation"), Private(tSync, "m_vScale")));
        }
        Camera tCamera = Camera.main;
        if (tCamera != null)
        {
            tLines.Add(string.Format("camera: x={0:0.00}", tCamera.transform.position.x));
            float fLeft = tCamera.ScreenToWorldPoint(Vector3.zero).x, fRight = tCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x;
            tLines.Add("track: " + string.Join(", ", AllActive<BoxCollider2D>()
                .Where(c => c.gameObject.layer >= GameScene.WaterLayer && c.bounds.center.x >= fLeft && c.bounds.center.x <= fRight)
                .OrderBy(c => c.bounds.center.x).Select(c => string.Format("{0}@{1:0.#}", c.name.Replace("Obstacle", ""), c.bounds.center.x))));
        }
        List<UI_HorseProperties> tCards = AllActive<UI_HorseProperties>().OrderBy(h => ((RectTransform)h.transform).anchoredPosition.x).ToList();
        if (tCards.Count > 0)
        {
            tLines.Add("cards: " + string.Join(", ", tCards.Select(h => string.Format("{0}@{1:0} colour {2:0.0}",
                h.m_sName, ((RectTransform)h.transform).anchoredPosition.x, h.m_tImages[0].color.r))));
        }
        string sPictures = string.Join(", ", AllActive<UI_HorseElement>().Where(e => e.HorseProperties != null).Select(e => e.name + " " + e.HorseProperties.m_sName));
        if (sPictures.Length > 0) tLines.Add("pictures: " + sPictures);
        CrowdPiece tCrowd = AllActive<CrowdPiece>().FirstOrDefault(c => c.m_eCrowdType == ECrowdType.Front);
        CloudObject tCloud = AllActive<CloudObject>().FirstOrDefault();
        if (tCrowd != null && tCloud != null)
        {
            tLines.Add(string.Format("theme: crowd front {0}, cloud scale {1:0.00} y={2:0.00}, particles {3}", tCrowd.m_tRenderer.color,
                tCloud.m_tTexturesTransform.localScale.x, tCloud.transform.position.y, string.Join(" ", AllActive<ParticleSystemRenderer>()
                .Where(r => r.sharedMaterial != null).Select(r => r.sharedMaterial.name).Distinct().OrderBy(n => n))));
        }
        Animator tCrowdAnimator = AllActive<CrowdPiece>().Select(c => c.m_tAnimator).FirstOrDefault();
        if (tCrowdAnimator != null) tLines.Add("crowd: " + (new[] { "Neigh", "Yay" }.FirstOrDefault(tCrowdAnimator.GetBool) ?? "Idle"));
        tLines.Add("coins: " + PlayerPrefs.GetInt("Coins"));
        return string.Join("\n", tLines);
    }

    /// <summary>
    /// What the inspector shows of each active object of that name: world x, y and z rotation, place
    /// among its siblings, and the camera's size, the material, the animator's speed and time, the
    /// particles emitted, the image's sprite, the text's alpha when it has them.
    /// </summary>
    public static string Inspect(string i_sName)
    {
        List<string> tLines = new List<string>();
        foreach (Transform t in AllActive<Transform>().Where(t => t.name == i_sName))
        {
            string s = string.Format("{0}: x={1:0.00} y={2:0.00} rotation={3:0.#} scale={4:0.00} sibling={5}", t.name, t.position.x, t.position.y, t.eulerAngles.z, t.lossyScale.x, t.GetSiblingIndex());
            if (t.GetComponent<Camera>() is Camera c) s += string.Format(" size={0:0.00}", c.orthographicSize);
            if (t.GetComponent<Renderer>() is Renderer r && r.sharedMaterial != null) s += " material=" + r.sharedMaterial.name;
            if (t.GetComponent<Animator>() is Animator a) s += string.Format(" speed={0:0.00} time={1:0.00}", a.speed, a.GetCurrentAnimatorStateInfo(0).normalizedTime);
            if (t.GetComponent<ParticleSystem>() is ParticleSystem p) s += " emitted=" + p.particleCount;
            if (t.GetComponent<Image>() is Image i && i.sprite != null) s += " sprite=" + i.sprite.name;
            if (t.GetComponent<Text>() is Text x) s += string.Format(" alpha={0:0.00}", x.color.a);
            tLines.Add(s);
        }
        return tLines.Count > 0 ? string.Join("\n", tLines) : "no object " + i_sName + " is active";
    }

    /// <summary>A private field, as Unity's inspector shows it in debug mode.</summary>
    static object Private(object i_tObject, string i_sField)
    {
        return i_tObject.GetType().GetField(i_sField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(i_tObject);
    }
}

/// <summary>
/// The scene's input module: it runs first each frame and presses the button a touch ended on, as
/// Unity's event system does before the scripts update.
/// </summary>
public class InputModule : MonoBehaviour
{
    public static Button Pressed;

    void Update()
    {
        Button tButton = Pressed;
        Pressed = null;
        if (tButton != null && tButton.gameObject.activeInHierarchy) tButton.onClick.Invoke();
    }
}
