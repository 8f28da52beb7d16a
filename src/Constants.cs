/*
 * Unit factors, default names, the speed of sound and the frequency lists the graph plots: MIDI
 * notes (one frequency and name per note) or log-spaced frequencies.
 */
using UnityEngine;

public static class Constants
{
    public const float M_TO_FEET = 3.28084f;
    public const float FEET_TO_M = 0.3048f;
    public const string DEFAULT_SUB_NAME = "Sub";
    public const string DEFAULT_SURFACE_NAME = "Wall";
    public const float SPEED_OF_SOUND = 343.0f;   // m/s

    private static readonly string[] noteLetters = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

    /// <summary>
    /// Equal temperament with A4 (note 69) at 440 Hz, so note 60 (C4) gives 261.6 Hz.
    /// </summary>
    public static float MIDIToFreq(int midiNote)
    {
        return 440.0f * Mathf.Pow(2.0f, (midiNote - 69) / 12.0f);
    }

    /// <summary>
    /// One name per note from low to high, both included: 60 gives "C4", 61 gives "C#4".
    /// </summary>
    public static string[] GetNoteNames(int lowNote, int highNote)
    {
        string[] names = new string[Mathf.Max(0, highNote - lowNote + 1)];
        for (int i = 0; i < names.Length; i++)
        {
            int note = lowNote + i;
            names[i] = noteLetters[note % 12] + (note / 12 - 1).ToString();
        }
        return names;
    }

    public static float[] GetFreqsToUseFromMIDI(int lowNote, int highNote)
    {
        float[] freqs = new float[Mathf.Max(0, highNote - lowNote + 1)];
        for (int i = 0; i < freqs.Length; i++)
        {
            freqs[i] = MIDIToFreq(lowNote + i);
        }
        return freqs;
    }

    /// <summary>
    /// numFreqs frequencies evenly spaced on a log scale, first minFreq and last maxFreq. For
    /// example 20, 200 and 3 give 20, 63.2 and 200.
    /// </summary>
    public static float[] GetFreqsToUseFromFreqParams(float minFreq, float maxFreq, int numFreqs)
    {
        float[] freqs = new float[Mathf.Max(0, numFreqs)];
        for (int i = 0; i < freqs.Length; i++)
        {
            float t = (freqs.Length == 1) ? 0.0f : (float)i / (freqs.Length - 1);
            freqs[i] = minFreq * Mathf.Pow(maxFreq / minFreq, t);
        }
        if (freqs.Length > 1)
        {
            freqs[freqs.Length - 1] = maxFreq;   // Exact despite rounding
        }
        return freqs;
    }
}
