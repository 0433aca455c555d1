/*
 * Holds one primary and one secondary Soundy and whether each layer is wanted, giving primary
 * precedence. Playing primary stops secondary, and stopping primary resumes secondary if it is
 * still wanted. Soundy.Attach registers itself with set before requesting play, so a newly
 * attached source stops and replaces the previous one on its layer and then follows that layer's
 * wanted state.
 */
using UnityEngine;

public class SoundManager
{
    private Soundy primary;
    private Soundy secondary;
    private bool primaryPlaying;
    private bool secondaryPlaying;

    public SoundManager set(Soundy source, Soundy.Layer layer)
    {
        switch (layer)
        {
            case Soundy.Layer.PRIMARY:
                primary = set(source, primary, ref primaryPlaying);
                return this;
            case Soundy.Layer.SECONDARY:
                secondary = set(source, secondary, ref secondaryPlaying);
                return this;
            default:
                return this;
        }
    }

    /// <summary>
    /// Stops the layer's previous source, and the new one follows the layer's wanted state. The
    /// caller stores the result in the layer's field.
    /// </summary>
    public Soundy set(Soundy source, Soundy previous, ref bool playing)
    {
        if (previous != null && previous.isPlaying) previous.Stop();
        if (playing)
        {
            if (!source.isPlaying) source.Play();
        }
        else if (source.isPlaying) source.Stop();
        return source;
    }

    public void PlayPrimary()
    {
        primaryPlaying = true;
        if (primary != null && !primary.isPlaying) primary.Play();
        // Secondary is stopped but keeps its wanted flag, so StopPrimary can bring it back.
        if (secondary != null && secondary.isPlaying) secondary.Stop();
    }

    public void StopPrimary()
    {
        primaryPlaying = false;
        if (primary != null && primary.isPlaying) primary.Stop();
        // Secondary resumes only if it was wanted and is not already playing.
        if (secondary != null && secondaryPlaying && !secondary.isPlaying) secondary.Play();
    }

    public void PlaySecondary()
    {
        secondaryPlaying = true;
        if (secondary != null)
        {
            // Secondary starts only while primary is silent; otherwise it waits for StopPrimary.
            if (primary == null || !primary.isPlaying) secondary.Play();
        }
    }

    public void StopSecondary()
    {
        secondaryPlaying = false;
        if (secondary != null && secondary.isPlaying) secondary.Stop();
    }
}
