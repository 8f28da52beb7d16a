/*
 * Computes, every frame, the SPL at the listening position for each frequency of FreqsToUse and
 * draws it on the graph. First-order image-source model: each active speaker is heard directly and
 * through its mirror image in each active surface (floor, walls and, when on, the roof). A
 * contribution is sign * FreqResp[k] * exp(-i 2 pi f (r / c + delay)) / r, so a response of
 * 10^(maxSPL/20) gives maxSPL at 1 m.
 */
using UnityEngine;
using Complex = System.Numerics.Complex;

public class AudioCalculations : MonoBehaviour
{
    [SerializeField] private NewGraph graph;

    // Keeps a source sitting on the listener from dividing by zero
    private const float MIN_DISTANCE = 0.01f;

    void Update()
    {
        PlayerPreferences prefs = PlayerPreferences.sharedInstance;
        float[] freqs = prefs.FreqsToUse;
        if (graph.bars.Count < freqs.Length)
        {
            return;   // The graph has not built its bars for these frequencies yet
        }

        Vector3 listener = prefs.PlayerPosition;
        Complex[] sum = new Complex[freqs.Length];
        foreach (PointSource source in SourcePool.sharedInstance.pooledObjects)
        {
            // A speaker destroyed elsewhere compares equal to null
            if (source == null || !source.gameObject.activeInHierarchy)
            {
                continue;
            }
            ComplexVec resp = source.FreqResp;
            if (resp == null || resp.len != freqs.Length)
            {
                continue;   // Not rebuilt for the current frequencies yet
            }
            float sign = source.phaseInverted ? -1.0f : 1.0f;
            float delaySec = source.DelayVal / 1000.0f;
            Vector3 sourcePos = source.transform.position;

            AddContribution(sum, freqs, resp, sign, delaySec, sourcePos, listener);
            foreach (Surface surface in SurfacePool.sharedInstance.pooledObjects)
            {
                if (surface == null || !surface.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // Tools move walls without refreshing their plane; the floor and roof keep their own
                if (surface is Wall)
                {
                    surface.UpdateNormal();
                }
                AddContribution(sum, freqs, resp, sign, delaySec, surface.Reflect(sourcePos), listener);
            }
        }

        float range = prefs.SPLRangeToPlot;
        float[] vals = new float[freqs.Length];
        float largest = 0.0f;
        for (int k = 0; k < freqs.Length; k++)
        {
            double mag = sum[k].Magnitude;
            float spl = (mag > 0.0) ? (float)(20.0 * System.Math.Log10(mag)) : float.NegativeInfinity;
            vals[k] = Mathf.Max(0.0f, spl - prefs.MinSPLToPlot);
            if (!prefs.NormalizePlot)
            {
                vals[k] = Mathf.Min(vals[k], range);
            }
            largest = Mathf.Max(largest, vals[k]);
        }

        float maxMag = prefs.NormalizePlot ? largest : range;
        if (maxMag <= 0.0f)
        {
            maxMag = 1.0f;
        }
        graph.UpdateGraph(vals, maxMag);
    }

    private static void AddContribution(Complex[] sum, float[] freqs, ComplexVec resp, float sign, float delaySec, Vector3 sourcePos, Vector3 listener)
    {
        float r = Mathf.Max(Vector3.Distance(sourcePos, listener), MIN_DISTANCE);
        double travel = r / Constants.SPEED_OF_SOUND + delaySec;
        for (int k = 0; k < freqs.Length; k++)
        {
            Complex phase = Complex.FromPolarCoordinates(1.0, -2.0 * System.Math.PI * freqs[k] * travel);
            sum[k] += sign * resp[k] * phase / r;
        }
    }
}
