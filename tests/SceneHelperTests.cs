/*
 * Tests the scene's helper components: the camera scaler, the coin counter's sibling order,
 * randomised crowd animators, hoof sound and dust, the sky backdrop following the camera, and the
 * jockey shadow. Find returns the first active transform with exactly that name and throws if none
 * is active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneHelperTests : SceneTest
{
    static Transform Find(string i_sName) { return Host.AllActive<Transform>().First(t => t.name == i_sName); }

    [Fact]
    public void TheCameraScalerFitsTheLandscapeHeightOrPortraitWidthAgainWhenTheAspectChanges()
    {
        // At 1920 by 1080 the fitted height gives size 5. In portrait the size becomes 5 divided
        // by 1080/1920, about 8.89, keeping the width fitted.
        Load(o => { o.Width = 1920; o.Height = 1080; });
        Assert.Equal(5f, Camera.main.orthographicSize, 2);
        Host.Resize(1080, 1920);
        Host.Wait(0.1f);
        Assert.Equal(5f / (1080f / 1920f), Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void TheHelpersFollowHoldRedrawHideAndRandomiseAndTheHorsesEventsPlayItsSoundAndDust()
    {
        Load();
        Transform tCounter = Host.AllActive<Text>().First(t => t.name == "Coins").transform;
        // The counter sits at sibling 1 on the title and moves to 0 while the options show.
        Assert.Equal(1, tCounter.GetSiblingIndex());
        Click("Options");
        Host.Wait(0.5f);
        Assert.Equal(0, tCounter.GetSiblingIndex());
        Assert.DoesNotContain("DebugCoins", Host.Show());
        Click("OptionsBack");
        Host.Wait(0.5f);

        Animator[] tCrowd = Host.AllActive<CrowdPiece>().Select(c => c.m_tAnimator).ToArray();
        // Each crowd animator gets a speed from 0.8 to 1.2 and a start time, and neither value is
        // the same on every animator.
        Assert.All(tCrowd, a => Assert.InRange(a.speed, 0.8f, 1.2f));
        Assert.True(tCrowd.Select(a => a.speed).Distinct().Count() > 1);
        Assert.True(tCrowd.Select(a => a.GetCurrentAnimatorStateInfo(0).normalizedTime).Distinct().Count() > 1);

        Click("Start");
        Printed();
        Host.Wait(0.6f);
        Assert.Contains("[audio] fol_hoof", Printed());
        // The first landing plays the hoof sound and emits five dust particles.
        Assert.Equal(5, Host.AllActive<ParticleSystem>().First(p => p.name == "DustClassic(Clone)").particleCount);
        Host.Tap(true);
        Host.Wait(2f);
        Assert.InRange(Camera.main.transform.position.x - Find("SkyBackdrop").position.x, 0f, 0.05f);

        Transform tHorse = Find("HorseClassic");
        // After lifting the horse by 1 and tilting it 30 degrees, the shadow stays level at y 0 a
        // frame later while the jockey takes the tilt.
        tHorse.position += new Vector3(0f, 1f, 0f);
        tHorse.eulerAngles = new Vector3(0f, 0f, 30f);
        Host.Wait(1f / 60f);
        Transform tShadow = Find("JockeyShadow"), tJockey = Find("Jockey");
        Assert.Equal(0f, tShadow.position.y, 3);
        Assert.Equal(0f, tShadow.eulerAngles.z, 3);
        Assert.Equal(30f, tJockey.eulerAngles.z, 3);
    }
}
