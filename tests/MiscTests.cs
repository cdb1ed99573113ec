/*
 * Covers the small scene components and the SDK bridge. That means the sprite, texture and scale
 * animations driven by advancing the engine clock, and the timed error popup. It also means
 * UnityCallSDK's call helpers, its routing of ad images to callbacks and its ad status check, plus
 * Tool's comma-separated progress lists. Every test except the Tool one resets the host first; the
 * Tool test touches no scene state.
 */
using System;
using System.Linq;
using System.Text;
using com.xstargame.sdk;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DecorationTests
{
    [Fact]
    public void AnimatedSpriteShowsTheNextFrameEverySecondsToWaitRoundAndRound()
    {
        Host.Reset();
        var animated = Host.Make("Blink", null, typeof(SpriteRenderer)).AddComponent<AnimatedSprite>();
        animated.frames = Enumerable.Range(0, 3).Select(i => new Sprite { name = "frame" + i }).ToArray();
        animated.secondsToWait = 0.5f;
        var output = animated.GetComponent<SpriteRenderer>();
        // The 0.25 s offset puts the checks at 0.75, 1.25, 1.75 and 2.25 s, between switches. The
        // fourth check shows frame 0 again because the index wraps after the last of three frames.
        Engine.Run(0.25f);
        foreach (int frame in new[] { 0, 1, 2, 0 })
        {
            Engine.Run(0.5f);
            Assert.Same(animated.frames[frame], output.sprite);
        }
        // With changeTextures cleared, the renderer is expected to hold frames[2] after 3 s more.
        animated.changeTextures = false;
        Engine.Run(3f);
        Assert.Same(animated.frames[2], output.sprite);
    }

    [Fact]
    public void AnimatedTextureCyclesTheMaterialTextureEveryDelay()
    {
        Host.Reset();
        var animated = Host.Make("Water", null, typeof(Renderer)).AddComponent<AnimatedTexture>();
        animated.textures = new[] { new Texture2D(), new Texture2D() };
        Material material = animated.GetComponent<Renderer>().material;
        // No delay is set, so the 0.5 s steps rely on the component's own default interval, and
        // the two textures alternate 0, 1, 0.
        Engine.Run(0.25f);
        foreach (int frame in new[] { 0, 1, 0 })
        {
            Engine.Run(0.5f);
            Assert.Same(animated.textures[frame], material.mainTexture);
        }
    }

    [Fact]
    public void UiTweenScalesByItsCurveOverItsDuration()
    {
        Host.Reset();
        var tween = Host.Make("Badge", null, typeof(RectTransform)).AddComponent<UI_Tween>();
        tween.durationTime = 2f;
        // The curve goes from scale 1 at t=0 to 2 at t=1 and ping-pongs after that. With a 2 s
        // duration, 1 s is halfway (1.5), 2 s is the peak (2) and 3 s is halfway back (1.5).
        tween.animationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2)) { postWrapMode = WrapMode.PingPong };
        // A short first frame starts the tween, and 0.01 s steps keep the sampled scale within the
        // one decimal the asserts allow.
        Engine.Frame(0.01f);
        Engine.Run(1f, 0.01f);
        Assert.Equal(1.5f, tween.transform.localScale.x, 1);
        Engine.Run(1f, 0.01f);
        Assert.Equal(2f, tween.transform.localScale.y, 1);
        Engine.Run(1f, 0.01f);
        Assert.Equal(1.5f, tween.transform.localScale.z, 1);
    }

    [Fact]
    public void ErrorPopupShowsTheMessageAndClosesAfterThreeSeconds()
    {
        Host.Reset();
        var error = Host.Make<Error>("Error");
        error.content = Host.Panel("Content", error.transform).gameObject;
        error.infoText = Host.Make<Text>("Info", error.content.transform);
        error.content.SetActive(false);
        // The call goes through Error.Instance, which the Error just made has to have set.
        Error.Instance.ShowError("Not enough coins", Error.ErrorType.NotEnoughCoins);
        Assert.True(error.content.activeSelf);
        Assert.Equal("Not enough coins", error.infoText.text);
        // Still shown at 2.9 s and closed by 3.1 s, so it closes at three seconds.
        Engine.Run(2.9f);
        Assert.True(error.content.activeSelf);
        Engine.Run(0.2f);
        Assert.False(error.content.activeSelf);
    }
}

public class SdkTests
{
    /// <summary>
    /// Each SDK test starts from a reset host with a fresh UnityCallSDK, and U3dPlugin.calls
    /// records what it sends.
    /// </summary>
    static UnityCallSDK Sdk()
    {
        Host.Reset();
        return Host.Make("Bridge", null, typeof(UnityCallSDK)).GetComponent<UnityCallSDK>();
    }

    [Fact]
    public void AnAdImageGoesToTheCallbackRegisteredForItsId()
    {
        UnityCallSDK sdk = Sdk();
        string got = null;
        byte[] bytes = null;
        // Registering the callback also requests the image with U3dCallIOS(300).
        sdk.SendGetImageID("300", (image, title, message, rpb) => { bytes = image; got = title + "|" + message + "|" + rpb; });
        Assert.Equal(new[] { "U3dCallIOS(300,strNull,strNull)" }, U3dPlugin.calls);

        string image64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("PNG"));
        // The reply pads the id, title, message and adRPB values. The callback still matches id
        // 300, receives them trimmed as "Race|Play now|0.5", and gets the Base64 image decoded to
        // bytes.
        Host.Sdk("GetImageBytes", "{\"id\":\" 300 \",\"title\":\" Race \",\"message\":\"Play now \",\"image\":\"" + image64 + "\",\"adRPB\":\" 0.5\"}");
        Assert.Equal("Race|Play now|0.5", got);
        Assert.Equal("PNG", Encoding.ASCII.GetString(bytes));

        // A reply for an id with no registered callback and empty fields produces the error line
        // checked below.
        string log = Host.Log(() => Host.Sdk("GetImageBytes", "{\"id\":\"301\",\"title\":\"\",\"message\":\"\",\"image\":\"\",\"adRPB\":\"\"}"));
        Assert.Contains("Error: 接收广告图片出错", log);
    }

    [Fact]
    public void CallHelpersReachTheSdkWithTheirArguments()
    {
        UnityCallSDK sdk = Sdk();
        U3dPlugin.statusReplies["600"] = "42";
        U3dPlugin.idReplies["106"] = "106";
        UnityCallSDK.U3dCallSDK("1");
        UnityCallSDK.U3dCallSDK("2", "a", "b");
        Assert.Equal("42", UnityCallSDK.U3dCallSDKReturnString("600"));
        Assert.Equal("106", UnityCallSDK.U3dCallSDKReturnid("106", "106"));
        // 129 has no idReplies entry, so the result is "0", and the missing second argument is
        // sent as strNull.
        Assert.Equal("0", UnityCallSDK.U3dCallSDKReturnid("129"));
        UnityCallSDK.OnlyMsgCallSDK("9", "x");
        UnityCallSDK.U3dCallFireBase("event", "param", "a", "b", "c");
        UnityCallSDK.U3dCallFireBase("event", "param", "a");
        // getGameProgress records the IDType's name, level_pass, as its first argument.
        sdk.getGameProgress(IDType.level_pass, "3", "1");
        // U3dCallSDKAction sends its id twice.
        sdk.U3dCallSDKAction(() => { }, "77");

        Assert.Equal(new[]
        {
            "U3dCallIOS(1,strNull,strNull)", "U3dCallIOS(2,a,b)", "U3dCallIOSBackString(600,strNull,strNull)",
            "getAndRe(106,106,strNull)", "getAndRe(129,strNull,strNull)", "U3dCallAdListener(9,x,strNull)",
            "getGameProgress(event,param,a,b,c)", "getGameProgress(event,param,a,strNull,strNull)",
            "getGameProgress(level_pass,3,1)", "U3dCallIOS(77,77,strNull)",
        }, U3dPlugin.calls);
    }

    [Fact]
    public void AnAdIsShownOnlyWhenItsStatusIs1Or3()
    {
        Sdk();
        // The statuses tried are "1,5" (it starts with 1), "3", "0" and empty; only the first two
        // lead to U3dCallIOS(52,52,strNull).
        foreach (string status in new[] { "1,5", "3", "0", "" })
        {
            U3dPlugin.calls.Clear();
            U3dPlugin.statusReplies["52"] = status;
            UnityCallSDK.U3dCallSDKForAD("52");
            Assert.Equal(status.StartsWith("1") || status == "3", U3dPlugin.calls.Contains("U3dCallIOS(52,52,strNull)"));
        }
    }

    [Fact]
    public void ProgressListsAreAppendedToAndSearchedByWholeNumbers()
    {
        // JointStr adds a comma only when the list isn't empty. HaveIndex compares whole entries,
        // so 1 isn't found in "12,3", and nothing is found in an empty string.
        Assert.Equal("7", Tool.JointStr("", 7));
        Assert.Equal("3,5,7", Tool.JointStr("3,5", 7));
        Assert.True(Tool.HaveIndex("3,5,7", 5));
        Assert.False(Tool.HaveIndex("12,3", 1));
        Assert.False(Tool.HaveIndex("", 0));
    }
}
