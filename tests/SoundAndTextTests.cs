/*
 * Tests Soundy and TextChanger apart from the game scene. Add builds a GameObject with an
 * AudioSource, a silent clip of a given length and a Soundy, and One and Label load such objects
 * through PlayerLoop.Load. Each test then runs the virtual clock in steps and reads the source's
 * volume, time and playing state, or the label's text and alpha. Together they cover fades, play
 * modes, clip order, source hand-over, the two layers, and delayed text changes.
 */
using UnityEngine;
using Xunit;

public class SoundAndTextTests
{
    static Soundy Add(string name, Soundy.Effect effect, float clipSeconds, bool loop)
    {
        GameObject owner = new GameObject(name);
        AudioSource source = owner.AddComponent<AudioSource>();
        // Clips are made at 1000 samples a second on one channel, so a clipSeconds of 10 gives
        // 10000 samples, which is a 10 s clip.
        source.clip = AudioClip.Create(name, (int)(clipSeconds * 1000), 1, 1000, false);
        source.loop = loop;
        // Nothing sounds until a test calls Play or Attach.
        source.playOnAwake = false;
        Soundy soundy = owner.AddComponent<Soundy>();
        soundy.effect = effect;
        return soundy;
    }

    static Soundy One(Soundy.Effect effect, float clipSeconds = 10, bool loop = true)
    {
        Soundy soundy = null;
        PlayerLoop.Load(() => soundy = Add("S", effect, clipSeconds, loop));
        return soundy;
    }

    [Theory]
    [InlineData(Soundy.Effect.NONE, false, false)]
    [InlineData(Soundy.Effect.FADE_IN, true, false)]
    [InlineData(Soundy.Effect.FADE_OUT, false, true)]
    [InlineData(Soundy.Effect.FADE, true, true)]
    public void EachEffectFadesInOrOutOverTwoSeconds(Soundy.Effect effect, bool fadesIn, bool fadesOut)
    {
        Soundy sound = One(effect);

        sound.Play();
        Assert.Equal(fadesIn ? 0 : 1, sound.source.volume);
        PlayerLoop.Run(1);
        // One second into the two-second fade-in, the volume is about half.
        Assert.InRange(sound.source.volume, fadesIn ? 0.3f : 1, fadesIn ? 0.6f : 1);
        PlayerLoop.Run(1.5f);
        Assert.Equal(1, sound.source.volume);

        sound.Stop();
        // Stop keeps the sound going only when there is a fade-out still to play.
        Assert.Equal(fadesOut, sound.isPlaying);
        PlayerLoop.Run(1);
        Assert.InRange(sound.source.volume, fadesOut ? 0.4f : 1, fadesOut ? 0.7f : 1);
        PlayerLoop.Run(1.5f);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void TheLatestFadeWins()
    {
        Soundy sound = One(Soundy.Effect.NONE);
        sound.Play();

        // A fade to 0.2 over 2 s is overtaken after 0.5 s by a fade back to 1 over 1 s, and the
        // first fade must not pull the volume down later.
        sound.Fade(0.2f, 2);
        PlayerLoop.Run(0.5f);
        sound.Fade(1, 1);
        PlayerLoop.Run(3);

        Assert.Equal(1, sound.source.volume);
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void EachModeStopsAtItsTime()
    {
        // Normal: a fading clip stops 2 s early, to leave room for the fade-out.
        Soundy sound = One(Soundy.Effect.FADE_OUT, 10, false);
        sound.Play();
        // On the 10 s clip the fade-out starts at 8 s: the volume is full at 7.9 s, lower but
        // still playing at 8.4 s, and stopped by 10.4 s.
        PlayerLoop.Run(7.9f);
        Assert.Equal(1, sound.source.volume);
        PlayerLoop.Run(0.5f);
        Assert.True(sound.isPlaying);
        Assert.True(sound.source.volume < 1);
        PlayerLoop.Run(2);
        Assert.False(sound.isPlaying);

        // Segment: lenght of the clip from offset.
        sound = One(Soundy.Effect.NONE, 8, false);
        sound.playMode = Soundy.Mode.SEGMENT;
        sound.lenght = 0.5f;
        sound.offset = 0.25f;
        sound.Play();
        // An offset of 0.25 of the 8 s clip starts at 2 s, and a lenght of 0.5 lasts 4 s, so the
        // sound still plays at 3.9 s and has stopped by 4.1 s.
        Assert.Equal(2, sound.source.time);
        PlayerLoop.Run(3.9f);
        Assert.True(sound.isPlaying);
        PlayerLoop.Run(0.2f);
        Assert.False(sound.isPlaying);

        // Random segment: from a start that leaves the segment within the clip.
        sound = One(Soundy.Effect.NONE, 8, false);
        sound.playMode = Soundy.Mode.RANDOM_SEGMENT;
        sound.lenght = 0.25f;
        sound.Play();
        // A lenght of 0.25 of 8 s is a 2 s segment, so the start lies between 0 and 6 s.
        Assert.InRange(sound.source.time, 0, 6);
        PlayerLoop.Run(1.9f);
        Assert.True(sound.isPlaying);
        PlayerLoop.Run(0.2f);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void ClipsDoNotRepeatUntilAllHavePlayed()
    {
        Soundy sound = One(Soundy.Effect.NONE);
        sound.clips = new[] { AudioClip.Create("a", 1000, 1, 1000, false), AudioClip.Create("b", 1000, 1, 1000, false) };
        // Seeded so that the picks repeat from run to run.
        UnityEngine.Random.InitState(3);

        for (int round = 0; round < 3; round++)
        {
            // With two clips, the two picks in each round must differ.
            Assert.NotSame(sound.GetNextClip(), sound.GetNextClip());
        }
    }

    [Fact]
    public void NewHandsOverToAFreshSourceAndDisablesTheOldOnceSilent()
    {
        Soundy sound = One(Soundy.Effect.NONE);
        sound.Play();
        AudioSource old = sound.source;

        AudioSource fresh = sound.New();
        // The old source stays enabled while it still sounds, and it is disabled only some frames
        // after it stops.
        PlayerLoop.Run(0.5f);

        Assert.Same(fresh, sound.Current());
        Assert.NotSame(old, fresh);
        Assert.True(old.enabled);
        old.Stop();
        PlayerLoop.Run(0.2f);
        Assert.False(old.enabled);
    }

    [Fact]
    public void ThePrimaryLayerPreemptsTheSecondary()
    {
        Soundy primary = null, secondary = null, other = null;
        PlayerLoop.Load(() =>
        {
            primary = Add("P", Soundy.Effect.NONE, 10, true);
            secondary = Add("S", Soundy.Effect.NONE, 10, true);
            other = Add("O", Soundy.Effect.NONE, 10, true);
        });
        secondary.layer = other.layer = Soundy.Layer.SECONDARY;
        // Nothing wanted on either layer, whatever an earlier test left.
        Soundy.Stop(Soundy.Layer.PRIMARY);
        Soundy.Stop(Soundy.Layer.SECONDARY);

        secondary.Attach();
        Assert.True(secondary.isPlaying);
        // The primary sound silences the secondary one, which comes back when the primary is
        // detached.
        primary.Attach();
        Assert.True(primary.isPlaying);
        Assert.False(secondary.isPlaying);
        primary.Detach();
        Assert.False(primary.isPlaying);
        Assert.True(secondary.isPlaying);

        other.Attach();
        // A second sound on the secondary layer takes the layer from the first.
        Assert.False(secondary.isPlaying);
        Assert.True(other.isPlaying);
        Soundy.Stop(Soundy.Layer.SECONDARY);
        Assert.False(other.isPlaying);
    }

    static TextChanger Label()
    {
        TextChanger changer = null;
        PlayerLoop.Load(() =>
        {
            GameObject label = new GameObject("Label");
            label.AddComponent<GUIText>().text = "old";
            changer = label.AddComponent<TextChanger>();
        });
        return changer;
    }

    [Fact]
    public void SetTextSwapsTheTextAfterAFadeAndANewerChangeCancelsAWaitingOne()
    {
        TextChanger changer = Label();
        GUIText text = changer.guiText;

        // The text fades out at once, so the alpha is 0 while the old text is still shown.
        changer.SetText("new");
        Assert.Equal(0, text.material.color.a);
        Assert.Equal("old", text.text);
        PlayerLoop.Run(0.2f);
        Assert.Equal("new", text.text);
        Assert.Equal(1, text.material.color.a);

        // With a delay of 1, the new text is in but still invisible at 1.2 s, and it is shown a
        // second later.
        changer.SetText("later", 1);
        PlayerLoop.Run(1.2f);
        Assert.Equal("later", text.text);
        Assert.Equal(0, text.material.color.a);
        PlayerLoop.Run(1);
        Assert.Equal(1, text.material.color.a);

        // The third argument hides the text again: it is shown at 0.2 s and gone by 0.7 s.
        changer.SetText("brief", 0, 0.5f);
        PlayerLoop.Run(0.2f);
        Assert.Equal(1, text.material.color.a);
        PlayerLoop.Run(0.5f);
        Assert.Equal("brief", text.text);
        Assert.Equal(0, text.material.color.a);

        // The newer change, which has no delay, cancels the one still waiting out its second.
        changer.SetText("replaced", 1);
        changer.SetText("newest");
        PlayerLoop.Run(1.5f);
        Assert.Equal("newest", text.text);
    }

    [Fact]
    public void HideShowAndFlashFadeAfterTheirDelay()
    {
        TextChanger changer = Label();
        GUIText text = changer.guiText;

        // The text is hidden only after the 0.5 s delay has passed.
        changer.HideText(0.5f);
        PlayerLoop.Run(0.4f);
        Assert.Equal(1, text.material.color.a);
        PlayerLoop.Run(0.2f);
        Assert.Equal(0, text.material.color.a);

        changer.ShowText(0.5f);
        PlayerLoop.Run(0.6f);
        Assert.Equal(1, text.material.color.a);

        changer.HideText(0.5f, 2);
        PlayerLoop.Run(0.6f);
        Assert.Equal(0, text.material.color.a);

        // FlashText shows the new text at once and fades it out after 1 s.
        changer.FlashText("flash", 1);
        PlayerLoop.Run(0.2f);
        Assert.Equal("flash", text.text);
        Assert.Equal(1, text.material.color.a);
        PlayerLoop.Run(1);
        Assert.Equal(0, text.material.color.a);
    }
}
