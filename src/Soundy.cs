/*
 * Plays clips from an AudioSource as whole clips, fixed segments or random segments, with optional
 * two-second fades, and arbitrates between layers through one static SoundManager that all
 * instances share. The public Play and Stop pick a fade or an immediate action from effect. The
 * private Play(AudioSource) picks the clip and start time and sets timeout, so Update calls the
 * fading Stop in time to finish before the clip or segment ends. FadeToVolume steps the volume in
 * 0.025 increments, and a latch stamp lets a newer fade cancel an older one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Soundy : MonoBehaviour
{
    public enum Effect
    {
        NONE,
        FADE,
        FADE_IN,
        FADE_OUT,
    }
    public enum Mode
    {
        NORMAL,
        SEGMENT,
        RANDOM_SEGMENT,
    }
    public enum Layer
    {
        PRIMARY = 0,
        SECONDARY = 1,
    }
    public float lenght = 1.0f;
    public Effect effect;
    public Layer layer;
    public Mode playMode;
    public float offset;
    public bool playWhole = true;
    public AudioClip[] clips = new AudioClip[0];
    public AudioSource source;
    private float volume = 1.0f;
    private float latch = 0.0f;
    private int lastRandomClip = 0;
    private float timeout = -1;
    private static SoundManager manager = new SoundManager();

    private HashSet<AudioClip> played = new HashSet<AudioClip>();

    void Awake()
    {
        source = GetComponent<AudioSource>();
        // The inspector volume is kept as the target for fade-ins and unfaded plays before it is
        // zeroed below.
        volume = source.volume;
        if (!source.playOnAwake)
        {
            if (effect == Effect.FADE_IN || effect == Effect.FADE)
            {
                source.volume = 0;
            }
        }
        // lenght and offset are fractions of the clip length, so both are kept in 0..1.
        lenght = Mathf.Clamp01(lenght);
        offset = Mathf.Clamp01(offset);
    }

    public AudioSource Current()
    {
        return source;
    }

    public AudioSource New()
    {
        AudioSource old = source;
        // The new source copies only volume and loop; the old one is disabled once it stops,
        // checked every 0.1 s.
        source = this.gameObject.AddComponent<AudioSource>();
        source.volume = old.volume;
        source.loop = old.loop;
        StartCoroutine(PurgeAudioSource(old));
        return source;
    }

    IEnumerator PurgeAudioSource(AudioSource audio)
    {
        while (audio.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        audio.enabled = false;
    }

    void Update()
    {
        // A timeout of -1 means no stop is pending.
        if (timeout != -1 && timeout < Time.time)
        {
            timeout = -1;
            if (source.isPlaying) Stop();
        }
    }

    private float CutTime(AudioSource source, float duration)
    {
        if (effect == Effect.NONE) return 0;
        // Fade-out effects cut up to 2 s off the end to leave room for the fade, capped at the
        // duration; FADE_IN and NONE need no cut.
        return Mathf.Min(effect == Effect.FADE_IN ? 0 : 2, duration);
    }

    public AudioClip GetNextClip()
    {
        if (clips.Length <= 0)
        {
            return source.clip;
        }
        // Up to three random picks look for a clip not yet played; if all three hit played clips,
        // the last pick is used anyway.
        for (int i = 0; i < 3; i++)
        {
            lastRandomClip = UnityEngine.Random.Range(0, clips.Length);
            if (!played.Contains(clips[lastRandomClip]))
            {
                played.Add(clips[lastRandomClip]);
                break;
            }
        }
        // Once every clip has been played, the history starts over.
        if (played.Count == clips.Length)
        {
            played.Clear();
        }
        return clips[lastRandomClip];
    }

    void Play(AudioSource source)
    {
        // With playWhole, a call during playback is ignored instead of restarting.
        if (source.isPlaying && playWhole) return;
        source.clip = GetNextClip();
        if (source.clip == null) return;
        // This is the segment length in seconds: lenght 0.25 of an 8 s clip gives 2 s.
        float time = lenght * source.clip.length;

        switch (playMode)
        {
            case Mode.NORMAL:
                source.time = 0;
                float cut;
                if (!source.loop)
                {
                    cut = CutTime(source, source.clip.length);
                    // For a non-looping 10 s clip with FADE, the stop is scheduled at 8 s so the
                    // fade ends with the clip.
                    timeout = cut != 0 ? Time.time + source.clip.length - cut : -1;
                }
                else
                {
                    timeout = -1;
                }
                source.Play();
            break;
            case Mode.SEGMENT:
                cut = CutTime(source, time);
                source.time = offset * source.clip.length;
                // With offset 0.5, lenght 0.25, an 8 s clip and FADE, playback starts at 4 s and
                // the cut of 2 equals the segment, so the fade-out begins at once.
                timeout = Time.time + time - cut;
                source.Play();
            break;
            case Mode.RANDOM_SEGMENT:
                cut = CutTime(source, time);
                // The start is drawn from 0 to 1 - lenght of the clip, so the segment fits before
                // the end.
                source.time = (UnityEngine.Random.Range(0, 1 - lenght)) * source.clip.length;
                timeout = Time.time + time - cut;
                source.Play();
            break;
        }
    }

    void Stop(AudioSource source)
    {
        timeout = -1;
        source.Stop();
    }

    public void Attach()
    {
        // Registering first lets the manager stop the layer's previous source before play is
        // requested.
        manager.set(this, layer);   
        Play(layer);
    }

    public void Detach()
    {
        // This only clears the layer's wanted state through the manager, which stops whatever
        // source is registered there.
        Stop(layer);
    }

    public static void Play(Layer layer)
    {
        switch (layer)
        {
            case Layer.PRIMARY:
                manager.PlayPrimary();
                return;
            case Layer.SECONDARY:
                manager.PlaySecondary();
                return;
        }
    }

    public static void Stop(Layer layer)
    {
        switch (layer)
        {
            case Layer.PRIMARY:
                manager.StopPrimary();
                return;
            case Layer.SECONDARY:
                manager.StopSecondary();
                return;
        }
    }

    public void Play()
    {
        switch (effect)
        {
            case Effect.NONE:
            case Effect.FADE_OUT:
                source.volume = volume;
                Play(source);
            break;
            case Effect.FADE:
            case Effect.FADE_IN:
                // A source that is already playing fades from its current volume instead of
                // dropping to silence.
                if (!source.isPlaying)
                {
                    source.volume = 0;
                }
                FadeIn();
            break;
        }
    }

    public Boolean isPlaying
    {
        get
        {
            return source.isPlaying;
        }
    }

    public void Stop()
    {
        switch (effect)
        {
            case Effect.NONE:
            case Effect.FADE_IN:
                Stop(source);
            break;
            case Effect.FADE:
            case Effect.FADE_OUT:
                FadeOut();
            break;
        }
    }

    public void FadeOut()
    {
        StartCoroutine(FadeToVolume(source, 0, 2.0f));
    }

    public void FadeIn()
    {
        StartCoroutine(FadeToVolume(source, volume, 2.0f));
    }

    public void Fade(float volume, float speed)
    {
        StartCoroutine(FadeToVolume(source, volume, speed));
    }

    IEnumerator FadeToVolume(AudioSource source, float volume, float time)
    {
        // Each fade stamps latch with its start time; a later fade overwrites it, and this loop
        // breaks at its next step.
        float myLatch = Time.time;
        latch = myLatch;
        float currentVolume = source.volume;
        float diff = volume - currentVolume;
        if (!source.isPlaying)
        {
            Play(source);
        }

        // Fading from 1 to 0 over 2 s gives 40 steps of 0.05 s; a change under 0.025 gives 0
        // steps, so the loop is skipped.
        int steps = (int)Mathf.Abs(diff / 0.025f);
        float deltaTime = time / steps;
        float delta = diff / steps;

        for (int i = 0; i < steps; i++)
        {
            yield return new WaitForSeconds(deltaTime);
            if (myLatch != latch) break;
            currentVolume += delta;
            source.volume = Mathf.Clamp(currentVolume, 0.0f, 1.0f);
        }

        // Only the fade that still owns the latch sets the exact target, and reaching zero stops
        // the source and clears timeout.
        if (myLatch == latch)
        {
            source.volume = volume;
            if (source.volume == 0)
            {
                Stop(source);
            }
        }
    }
}
