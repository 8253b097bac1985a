using System;
using System.IO;
using System.Collections;

using UnityEngine;

public class ShareManager : MonoBehaviour {
  public const string m_sSharePath = "/ScreenToShare.png";

  bool m_bTakingScreenshot;
  bool m_bScreenshotReady;

  public static ShareManager Instance {
    get; private set;
  }

  private void Awake() {
    Instance = this;
  }

  /// <summary>
  /// Share image and text. If screenshot wasn't taken, it will take it. Otherwise, call this after taking a screenshot.
  /// </summary>
  /// <param name="i_sShareMessage">Additional text to share.</param>
  public void ShareImageAndText(string i_sShareMessage) {
    if (m_bTakingScreenshot == false && m_bScreenshotReady == false) {
      TakeShareScreenshot();
    }

    StartCoroutine(ShareImageAndTextCoroutine(i_sShareMessage));
  }

  /// <summary>
  /// Takes a screenshot for sharing and saves it to the persistent data folder.
  /// </summary>
  public void TakeShareScreenshot() {
    StartCoroutine(TakeShareScreenshotCoroutine());
    m_bTakingScreenshot = true;
    m_bScreenshotReady = false;
  }

  /// <summary>
  /// Share text message.
  /// </summary>
  /// <param name="i_sShareMessage"></param>
  public void ShareText(string i_sShareMessage) {
    NativeShareText(i_sShareMessage);
  }

  #region Coroutines
  public IEnumerator TakeShareScreenshotCoroutine() {
    yield return new WaitForEndOfFrame();
    Texture2D tTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
    tTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
    tTexture.Apply();

    byte[] tBytes = tTexture.EncodeToPNG();
    UnityEngine.Object.DestroyImmediate(tTexture);

    string sPath = string.Format("{0}{1}", Application.persistentDataPath, m_sSharePath);
    File.WriteAllBytes(sPath, tBytes);

    m_bTakingScreenshot = false;
    m_bScreenshotReady = true;
  }

  public IEnumerator ShareImageAndTextCoroutine(string i_sShareMessage) {
    if (m_bScreenshotReady == false) {
      yield return null;
    }

    string sPath = string.Format("{0}{1}", Application.persistentDataPath, m_sSharePath);
    NativeShareImageAndText(sPath, i_sShareMessage);
    m_bScreenshotReady = false;
  }
  #endregion

  // Native
  private void NativeShareImageAndText(string i_sImagePath, string i_sShareMessage) {
#if !UNITY_EDITOR && UNITY_ANDROID
    AndroidJavaClass tIntentClass = new AndroidJavaClass("android.content.Intent");
    AndroidJavaObject tIntentObject = new AndroidJavaObject("android.content.Intent");
    tIntentObject.Call<AndroidJavaObject>("setAction", tIntentClass.GetStatic<string>("ACTION_SEND"));
    AndroidJavaClass tUriClass = new AndroidJavaClass("android.net.Uri");
    AndroidJavaClass tFileClass = new AndroidJavaClass("java.io.File");
    AndroidJavaObject tFileObject = new AndroidJavaObject("java.io.File", i_sImagePath);
    AndroidJavaObject tUri = tUriClass.CallStatic<AndroidJavaObject>("fromFile", tFileObject);
    tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_STREAM"), tUri);
    tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_SUBJECT"), "Turbo Trot!");
    tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_TEXT"), i_sShareMessage);
    tIntentObject.Call<AndroidJavaObject>("setType", "image/png");
    AndroidJavaClass tUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject tCurrentActivity = tUnity.GetStatic<AndroidJavaObject>("currentActivity");
    tCurrentActivity.Call("startActivity", tIntentObject);
#endif
  }

  private void NativeShareText(string i_sShareMessage) {
#if !UNITY_EDITOR && UNITY_ANDROID
    AndroidJavaClass tIntentClass = new AndroidJavaClass("android.content.Intent");
    AndroidJavaObject tIntentObject = new AndroidJavaObject("android.content.Intent");
    tIntentObject.Call<AndroidJavaObject>("setAction", tIntentClass.GetStatic<string>("ACTION_SEND"));
    tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_TEXT"), i_sShareMessage);
    tIntentObject.Call<AndroidJavaObject>("setType", "text/plain");
    AndroidJavaClass tUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject tCurrentActivity = tUnity.GetStatic<AndroidJavaObject>("currentActivity");
    tCurrentActivity.Call("startActivity", tIntentObject);
#endif
  }
}
