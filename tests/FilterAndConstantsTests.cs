/*
 * Checks the equal-tempered MIDI conversions and note names, the log spacing of analysis
 * frequencies, and the complex responses of Butterworth and Linkwitz-Riley filters, alone and
 * chained. Filter responses have one point per configured frequency, so each filter test first
 * calls UseFreqs to reset the host and install a fresh shared PlayerPreferences with a known
 * frequency grid.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// MIDI notes, note names, log-spaced frequencies, filter shapes and filter chains.
public class FilterAndConstantsTests
{
    // Builds a PlayerPreferences whose FreqsToUse are num log-spaced frequencies from min to max.
    static void UseFreqs(float min, float max, int num)
    {
        EngineHost.Reset();
        GameObject go = new GameObject("Prefs");
        go.SetActive(false);   // No Awake: saveData is set below
        SaveData saveData = go.AddComponent<SaveData>();
        PlayerPreferences prefs = go.AddComponent<PlayerPreferences>();
        // The private saveData field is set by reflection so that the preferences use this
        // SaveData, whose fields are filled on the next lines.
        typeof(PlayerPreferences).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(prefs, saveData);
        saveData.plotMusicalNotes = false;
        saveData.minFreq = min;
        saveData.maxFreq = max;
        saveData.numFreqs = num;
        PlayerPreferences.sharedInstance = prefs;
        prefs.UpdateFreqsToUse();
    }

    /// <summary>
    /// Each complex gain becomes 20·log10|c| dB: a gain of 1 gives 0 dB, 0.5 about -6.02 dB, and 0
    /// gives negative infinity.
    /// </summary>
    static double[] Db(ComplexVec v) => v.arr.Select(c => 20 * Math.Log10(c.Magnitude)).ToArray();

    [Fact]
    public void MidiNotesGiveEqualTemperedFrequenciesAndNames()
    {
        // MIDI 69 is A at 440 Hz, and middle C (60) is nine semitones lower: 440·2^(-9/12) ≈
        // 261.63 Hz.
        Assert.Equal(440f, Constants.MIDIToFreq(69), 3);
        Assert.Equal(261.6f, Constants.MIDIToFreq(60), 1);
        Assert.Equal(new[] { "A#3", "B3", "C4", "C#4", "D4" }, Constants.GetNoteNames(58, 62));
        // The MIDI range is inclusive, so 60 to 72 gives 13 notes spanning one octave, and the
        // last frequency is twice the first.
        float[] octave = Constants.GetFreqsToUseFromMIDI(60, 72);
        Assert.Equal(13, octave.Length);
        Assert.Equal(2 * octave[0], octave[12], 2);
    }

    [Fact]
    public void LogSpacedFrequenciesKeepBothEnds()
    {
        float[] freqs = Constants.GetFreqsToUseFromFreqParams(20f, 200f, 10);
        Assert.Equal(10, freqs.Length);
        Assert.Equal(20f, freqs[0]);
        Assert.Equal(200f, freqs[9]);
        for (int i = 1; i < 9; i++)
        {
            // Neighbouring frequencies have a constant ratio; for 10 points from 20 to 200 it is
            // 10^(1/9) ≈ 1.2915.
            Assert.Equal(freqs[1] / freqs[0], freqs[i + 1] / freqs[i], 4);
        }
        // With three points, the middle one is the geometric mean: sqrt(20·200) ≈ 63.25.
        Assert.Equal(63.25f, Constants.GetFreqsToUseFromFreqParams(20f, 200f, 3)[1], 2);
    }

    [Theory]
    [InlineData(FilterType.ButterworthLP, FilterType.ButterworthHP, 2, -3.01)]
    [InlineData(FilterType.LinkwitzRileyLP, FilterType.LinkwitzRileyHP, 4, -6.02)]
    public void FiltersAreDownAtCutoffAndHighPassMirrorsLowPass(FilterType lp, FilterType hp, int order, double dbAtCutoff)
    {
        UseFreqs(10f, 1000f, 5);   // 10, 31.6, 100, 316, 1000
        double[] low = Db(ComplexVec.GetRespFunc(lp)(100f, order));
        double[] high = Db(ComplexVec.GetRespFunc(hp)(100f, order));
        // At the cutoff, a Butterworth filter of any order has gain 1/√2 (-3.01 dB). A 4th-order
        // Linkwitz-Riley filter, which is two 2nd-order Butterworths in series, has gain 1/2
        // (-6.02 dB).
        Assert.Equal(dbAtCutoff, low[2], 2);
        Assert.Equal(dbAtCutoff, high[2], 2);
        Assert.True(low[0] > -0.1 && low[4] < -35);
        for (int i = 0; i < 5; i++)
        {
            // The grid is symmetric in log frequency around 100 Hz (10 and 1000, 31.6 and 316), so
            // the high-pass response at 4-i mirrors the low-pass response at i.
            Assert.Equal(low[i], high[4 - i], 2);
        }
    }

    [Fact]
    public void HigherOrderFallsFaster()
    {
        UseFreqs(10f, 1000f, 5);
        double[] second = Db(ComplexVec.GetRespFunc(FilterType.ButterworthLP)(100f, 2));
        double[] fourth = Db(ComplexVec.GetRespFunc(FilterType.ButterworthLP)(100f, 4));
        // One decade above the cutoff, a Butterworth filter of order n has gain 1/sqrt(1+10^(2n)),
        // which is about -20·n dB: -40 dB for n=2 and -80 dB for n=4.
        Assert.Equal(-40, second[4], 1);
        Assert.Equal(-80, fourth[4], 1);
        Assert.True(fourth[3] < second[3]);
    }

    [Fact]
    public void FilterChainMultipliesItsStages()
    {
        UseFreqs(20f, 200f, 10);
        FilterChain chain = new FilterChain();
        // A chain with no stages has a flat response, with every point exactly 1.
        Assert.All(chain.GetResp().arr, c => Assert.Equal(System.Numerics.Complex.One, c));
        Assert.Equal(10, chain.GetResp().len);

        chain.stages.Add(new FilterStage { filterType = FilterType.LinkwitzRileyLP, cutoffFreq = 80f, order = 4 });
        chain.stages.Add(new FilterStage { filterType = FilterType.ButterworthHP, cutoffFreq = 25f, order = 2 });
        // Stages combine by pointwise complex multiplication, so the chain must match the product
        // of its two stage responses.
        ComplexVec expected = ComplexVec.GetRespFunc(FilterType.LinkwitzRileyLP)(80f, 4) * ComplexVec.GetRespFunc(FilterType.ButterworthHP)(25f, 2);
        ComplexVec resp = chain.GetResp();
        for (int i = 0; i < 10; i++)
        {
            // The check uses the complex difference rather than dB, so a phase mismatch also
            // fails.
            Assert.True((resp[i] - expected[i]).Magnitude < 1e-9);
        }
    }
}
