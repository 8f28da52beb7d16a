/*
 * Wraps a Complex array with its length, like FloatVec, and builds filter responses over
 * PlayerPreferences.sharedInstance.FreqsToUse. Operators allocate a new vector sized from the
 * first vector operand and read the second at the same indices, so both must have equal length.
 */
using System;
using System.Numerics;

public class ComplexVec
{
    public Complex[] arr;
    /// <summary>
    /// Mirrors arr.Length, as in FloatVec.
    /// </summary>
    public int len;

    public ComplexVec(int len_in)
    {
        arr = new Complex[len_in];
        len = len_in;
    }

    public Complex this[int key]
    {
        get { return arr[key]; }
        set { arr[key] = value; }
    }

    #region operators
    public static ComplexVec operator *(ComplexVec op1, ComplexVec op2)
    {
        ComplexVec outVec = new ComplexVec(op1.len);
        for (int i = 0; i < op1.len; i++)
        {
            outVec[i] = op1[i] * op2[i];
        }
        return outVec;
    }

    public static ComplexVec operator *(float op1, ComplexVec op2)
    {
        ComplexVec outVec = new ComplexVec(op2.len);
        for (int i = 0; i < op2.len; i++)
        {
            outVec[i] = op1 * op2[i];
        }
        return outVec;
    }
    #endregion

    #region static functions
    public static ComplexVec Zeros(int len)
    {
        // Complex defaults to zero
        return new ComplexVec(len);
    }

    public static ComplexVec Ones(int len)
    {
        ComplexVec outVec = new ComplexVec(len);
        for (int i = 0; i < len; i++)
        {
            outVec[i] = Complex.One;
        }
        return outVec;
    }

    /// <summary>
    /// Returns a function of (cutoff in Hz, order) giving the filter's response at each frequency
    /// of FreqsToUse. A Linkwitz-Riley filter of order n is a Butterworth of order n/2 squared, so
    /// it is 6 dB down at the cutoff where a Butterworth is 3 dB down.
    /// </summary>
    public static Func<float, int, ComplexVec> GetRespFunc(FilterType filterType)
    {
        switch (filterType)
        {
            case FilterType.ButterworthLP:
                return (cutoff, order) => Butterworth(cutoff, order, false);
            case FilterType.ButterworthHP:
                return (cutoff, order) => Butterworth(cutoff, order, true);
            case FilterType.LinkwitzRileyLP:
                return (cutoff, order) => { ComplexVec half = Butterworth(cutoff, order / 2, false); return half * half; };
            case FilterType.LinkwitzRileyHP:
                return (cutoff, order) => { ComplexVec half = Butterworth(cutoff, order / 2, true); return half * half; };
            default:
                return (cutoff, order) => Ones(PlayerPreferences.sharedInstance.FreqsToUse.Length);
        }
    }

    /// <summary>
    /// H(s) = 1 / prod(s - p_k) with s = j f / fc and the n poles p_k of the normalised prototype
    /// on the left half of the unit circle, so |H| = 1 / sqrt(1 + (f/fc)^2n). The high-pass
    /// replaces s by 1/s, written as prod(s / (1 - p_k s)) so that f = 0 gives 0. An order or
    /// cutoff of zero or less gives no filtering.
    /// </summary>
    private static ComplexVec Butterworth(float cutoff, int order, bool highPass)
    {
        float[] freqs = PlayerPreferences.sharedInstance.FreqsToUse;
        ComplexVec outVec = Ones(freqs.Length);
        if (order <= 0 || cutoff <= 0.0f)
        {
            return outVec;
        }
        for (int i = 0; i < freqs.Length; i++)
        {
            Complex s = new Complex(0.0, freqs[i] / (double)cutoff);
            Complex h = Complex.One;
            for (int k = 1; k <= order; k++)
            {
                Complex pole = Complex.FromPolarCoordinates(1.0, Math.PI * (2 * k + order - 1) / (2.0 * order));
                h *= highPass ? s / (1.0 - pole * s) : 1.0 / (s - pole);
            }
            outVec[i] = h;
        }
        return outVec;
    }
    #endregion
}
