/*
 * Runs single components inside this process. Each test builds GameObjects, adds the component
 * under test, advances the frame loop a counted number of frames and checks what the component
 * displayed or reported. The class is in the "Game state" collection, so it never runs alongside
 * other tests that touch the shared static state. Two tests use reflection to reach private
 * members: one runs message delivery by hand and one reads the stored log. Each test deactivates
 * its objects at the end so they take no part in later frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game state")]
public class ComponentTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs every time, but Load returns at once
    /// after its first read.
    /// </summary>
    public ComponentTests()
    {
        GameState.Load();
    }

    /// <summary>
    /// Zero or a negative n runs no frames.
    /// </summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame();
    }

    /// <summary>
    /// StartRoll takes (value, 1.25f, step count, reverse flag, callback), and the callback gets
    /// the signed amount moved from the start and whether this is the last step. Rolling from 0 to
    /// 25 in 10 steps gives amounts i*25/10 in integer division: 2, 5, 7, 10 and so on up to 25.
    /// Only three of those steps have fired after 25 frames.
    /// </summary>
    [Fact]
    public void RollNumberTextRollsUpAndBackOverFrames()
    {
        var text = new GameObject("roll").AddComponent<Text>();
        var roll = text.gameObject.AddComponent<RollNumberText>();
        var steps = new List<(int pm, bool done, string shown)>();
        roll.StartRoll(25, 1.25f, 10, false, (pm, done) => steps.Add((pm, done, text.text)));
        Assert.Equal("0", text.text);
        Frames(25);
        Assert.Equal(3, steps.Count);
        Frames(50);
        Assert.Equal("25", text.text);
        Assert.Equal(new[] { 2, 5, 7, 10, 12, 15, 17, 20, 22, 25 }, steps.Select(s => s.pm));
        // The callback reads the text when it is called, so this checks that the text already
        // shows each step's amount by then.
        Assert.Equal(steps.Select(s => s.pm.ToString()), steps.Select(s => s.shown));
        // Exactly one callback, the last, carries done=true, and the component then disables
        // itself.
        Assert.Equal(new[] { true }, steps.Where(s => s.done).Select(s => s.done));
        Assert.False(roll.enabled);

        steps.Clear();
        // With the reverse flag the text starts at 100 and steps down to 0. Each amount is 10
        // lower than the last, from -10 to -100, so the shown text is 100 plus the amount.
        roll.StartRoll(100, 1.25f, 10, true, (pm, done) => steps.Add((pm, done, text.text)));
        Assert.Equal("100", text.text);
        Frames(75);
        Assert.Equal("0", text.text);
        Assert.Equal(Enumerable.Range(1, 10).Select(i => -10 * i), steps.Select(s => s.pm));
        Assert.Equal(Enumerable.Range(1, 10).Select(i => (100 - 10 * i).ToString()), steps.Select(s => s.shown));
        Assert.True(steps.Last().done);

        // A new roll started 20 frames into an unfinished one, with no callback, replaces it: the
        // text ends at the new target and the component still disables itself.
        roll.StartRoll(100, 1.25f);
        Frames(20);
        roll.StartRoll(0, 1.25f);
        Frames(60);
        Assert.Equal("0", text.text);
        Assert.False(roll.enabled);
        text.gameObject.SetActive(false);
    }

    /// <summary>
    /// With Framerate 8 and Loop off, the names seen after each frame are frame1 then frame2, and
    /// frame0 is never seen. FinishEvent fires once and the component disables itself.
    /// </summary>
    [Fact]
    public void TextureAnimatorPlaysFramesAndRaisesFinish()
    {
        var image = new GameObject("anim").AddComponent<RawImage>();
        var anim = image.gameObject.AddComponent<TextureAnimator>();
        anim.Frames = Enumerable.Range(0, 3).Select(i => Resources.Load<Texture>("frame" + i)).ToArray();
        anim.Framerate = 8;
        anim.Loop = false;
        int finished = 0;
        anim.FinishEvent += () => finished++;
        var shown = new List<string>();
        for (int i = 0; i < 40; i++)
        {
            PlayerLoop.RunFrame();
            // Null textures are skipped and only changes of name are recorded, so the list gives
            // the order of the frames, not how long each one lasts.
            if (image.texture != null && shown.LastOrDefault() != image.texture.name) shown.Add(image.texture.name);
        }
        Assert.Equal(new[] { "frame1", "frame2" }, shown);
        Assert.Equal(1, finished);
        Assert.False(anim.enabled);

        // With Loop on, Stop then Play and 38 frames wrap twice. FinishEvent fires at each wrap,
        // taking the count from 1 to 3, and the component stays enabled.
        anim.Loop = true;
        anim.Stop();
        anim.Play();
        shown.Clear();
        for (int i = 0; i < 38; i++)
        {
            PlayerLoop.RunFrame();
            if (shown.LastOrDefault() != image.texture.name) shown.Add(image.texture.name);
        }
        Assert.Equal(new[] { "frame1", "frame2", "frame0", "frame1", "frame2", "frame0" }, shown);
        Assert.Equal(3, finished);
        Assert.True(anim.enabled);
        image.gameObject.SetActive(false);

        var backImage = new GameObject("back").AddComponent<RawImage>();
        var back = backImage.gameObject.AddComponent<TextureAnimator>();
        back.Frames = anim.Frames;
        // A negative Framerate plays the frames in reverse: the names seen are frame1, then
        // frame0.
        back.Framerate = -8;
        back.Loop = false;
        shown.Clear();
        for (int i = 0; i < 40; i++)
        {
            PlayerLoop.RunFrame();
            if (backImage.texture != null && shown.LastOrDefault() != backImage.texture.name) shown.Add(backImage.texture.name);
        }
        Assert.Equal(new[] { "frame1", "frame0" }, shown);
        backImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// The inactive effect is played, returned with Back after 25 frames, and played again with a
    /// new onComplete. The first callback never runs, and the replay is still running 35 frames
    /// later. So the replay starts its full length over rather than keeping the time already spent,
    /// and it ends within 20 more frames.
    /// </summary>
    [Fact]
    public void AnEffectReturnedEarlyAndPlayedAgainRunsItsWholeLength()
    {
        var schedule = new GameObject("schedule").AddComponent<Schedule>();
        var effect = new GameObject("effect").AddComponent<EffectBase>();
        effect.path = "Effect/test";
        effect.effectLen = 1;
        effect.gameObject.SetActive(false);
        int first = 0, second = 0;
        effect.onComplete = () => first++;
        effect.Play(false);
        Frames(25);
        effect.Back();
        effect.onComplete = () => second++;
        effect.Play(false);
        Frames(35);
        Assert.True(effect.IsPlaying);
        Frames(20);
        Assert.Equal((0, 1), (first, second));
        Assert.False(effect.IsPlaying);
        schedule.gameObject.SetActive(false);
    }

    /// <summary>
    /// After its callback, FadeOut leaves the child RawImage enabled and black; only FadeIn
    /// disables it again.
    /// </summary>
    [Fact]
    public void FadeOutStaysBlackUntilFadeIn()
    {
        var panel = new GameObject("CommonPanel").AddComponent<CommonPanel>();
        var fade = new GameObject("fade").AddComponent<RawImage>();
        fade.transform.SetParent(panel.transform);
        int done = 0;
        panel.FadeOut(0.5f, () => done++);
        Frames(30);
        Assert.Equal(1, done);
        Assert.True(fade.enabled);
        Assert.Equal(Color.black, fade.color);
        panel.FadeIn(0.5f);
        Frames(30);
        Assert.False(fade.enabled);
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// HandleUpdateCallFunc is private, so it is invoked by reflection with a float argument of 0
    /// to run one delivery. A message that a handler publishes during delivery is held for the
    /// following call, so "second" arrives only on the second invoke. The handler is removed
    /// because Instance is shared across tests.
    /// </summary>
    [Fact]
    public void AMessagePublishedWhileDeliveringComesOnTheNextUpdate()
    {
        var bus = MessageAggregator<string>.Instance;
        var deliver = typeof(MessageAggregator<string>).GetMethod("HandleUpdateCallFunc", BindingFlags.Instance | BindingFlags.NonPublic);
        var got = new List<string>();
        MessageHandler<string> handler = (sender, args) =>
        {
            got.Add(args.Item);
            if (args.Item == "first") bus.Publish(MessageMonitorType.HeroLevelUp, this, new MessageArgs<string>("second"));
        };
        bus.Subscribe(MessageMonitorType.HeroLevelUp, handler);
        bus.Publish(MessageMonitorType.HeroLevelUp, this, new MessageArgs<string>("first"));
        deliver.Invoke(bus, new object[] { 0f });
        Assert.Equal(new[] { "first" }, got);
        deliver.Invoke(bus, new object[] { 0f });
        Assert.Equal(new[] { "first", "second" }, got);
        bus.Remove(MessageMonitorType.HeroLevelUp, handler);
    }

    [Fact]
    public void DebugLogKeepsTrimmedRecordOnlyWhileEnabled()
    {
        var log = new GameObject("debug").AddComponent<DebugLog>();
        Assert.Same(log, DebugLog.Instance);
        var record = typeof(DebugLog).GetField("logText", BindingFlags.Instance | BindingFlags.NonPublic);
        var console = Console.Out;
        var printed = new StringWriter();
        // Output is captured so the test can see what Log prints. It is restored in finally, so a
        // failed assertion cannot leave it redirected.
        Console.SetOut(printed);
        try
        {
            for (int i = 0; i < 2000; i++) DebugLog.Instance.Log("line " + i.ToString("D5"));
            string kept = (string)record.GetValue(log);
            Assert.InRange(kept.Length, 16382 - 10, 16382);
            Assert.StartsWith("line 00511\n", kept);
            Assert.EndsWith("line 01999\n", kept);
            Assert.Contains("log: line 00000", printed.ToString());

            // With UIEnabled false, Log neither changes the record nor prints.
            log.UIEnabled = false;
            DebugLog.Instance.Log("hidden");
            Assert.Equal(kept, record.GetValue(log));
            Assert.DoesNotContain("hidden", printed.ToString());
        }
        finally
        {
            Console.SetOut(console);
            log.gameObject.SetActive(false);
        }
    }
}
