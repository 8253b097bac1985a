using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene with its own data folder, and keeps what the game and the stand-ins
/// print so a test can read what each step caused.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string m_sData = Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter m_tOutput = new StringWriter();
    readonly TextWriter m_tConsole = Console.Out;
    int m_iRead;

    protected SceneTest() { Console.SetOut(m_tOutput); }

    /// <summary>Starts the app on the data folder and runs its first second.</summary>
    protected void Load(Action<GameScene.Options> i_tOptions = null)
    {
        GameScene.Options tOptions = new GameScene.Options { DataFolder = m_sData };
        i_tOptions?.Invoke(tOptions);
        GameScene.Load(tOptions);
        Host.Wait(1f);
    }

    /// <summary>Starts the app on the shipped remote settings with the given values, served from the data folder.</summary>
    protected void LoadWithSettings(params (string, object)[] i_tValues)
    {
        string sXml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Settings", "Settings.xml"));
        foreach ((string sName, object tValue) in i_tValues) sXml = Regex.Replace(sXml, "<" + sName + ">[^<]*<", "<" + sName + ">" + tValue + "<");
        Directory.CreateDirectory(m_sData);
        string sFile = Path.Combine(m_sData, "Settings.xml");
        File.WriteAllText(sFile, sXml);
        Load(o => o.SettingsUrl = new Uri(sFile).AbsoluteUri);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        string s = m_tOutput.ToString();
        string sNew = s.Substring(m_iRead);
        m_iRead = s.Length;
        return sNew;
    }

    protected static void Click(string i_sButton) { Assert.True(Host.Click(i_sButton), i_sButton + " is not shown"); }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(m_tConsole);
        Assert.DoesNotContain("[exception]", m_tOutput.ToString());
        if (Directory.Exists(m_sData)) Directory.Delete(m_sData, true);
    }
}
