/*
 * Wraps a float array with its length and gives element-wise arithmetic, scaling and min/max over
 * it. Every operator allocates a new vector sized from its first vector operand and reads the
 * second at the same indices. Both operands are therefore expected to have equal length, and a
 * shorter second operand throws. FromArray keeps the passed array by reference rather than copying
 * it.
 */
using UnityEngine;

//Class for holding a named vector of floats
//Implements some basic operators like adition, subtraction, multiplication and division
public class FloatVec
{
    public float[] arr;
    /// <summary>
    /// Mirrors arr.Length. The loops use len rather than arr.Length, so the two must stay in step
    /// if arr is reassigned.
    /// </summary>
    public int len;

    public FloatVec(int len_in)
    {
        arr = new float[len_in];
        len = len_in;
    }

    /// <summary>
    /// Returns a plain array rather than a FloatVec, and leaves arr unchanged.
    /// </summary>
    public float[] Abs()
    {
        float[] arrTemp = new float[len];

        for (int i = 0; i < len; i++)
        {
            arrTemp[i] = Mathf.Abs(arr[i]);
        }

        return arrTemp;
    }  

    public float GetValue(int key)
    {
        return arr[key];
    }

    public void SetValue(int key, float value)
    {
        arr[key] = value;
    }

    public float this[int key]
    {
        get { return GetValue(key); }
        set { SetValue(key, value); }
    }
    


    public float Max()
    {
        // Seeds the search with the first element, so an empty vector throws here; Min behaves the
        // same way.
        float maxOut = arr[0];

        for (int i = 0; i < len; i++)
        {
            if (arr[i] > maxOut)
            {
                maxOut = arr[i];
            }
        }
        return maxOut;
    }

    public float Min()
    {
        float minOut = arr[0];

        for (int i = 0; i < len; i++)
        {
            if (arr[i] < minOut)
            {
                minOut = arr[i];
            }
        }
        return minOut;
    }

    #region operators

    public static FloatVec operator +(FloatVec op1, FloatVec op2)
    {
        FloatVec outVec = new FloatVec(op1.len);

        for (int i = 0; i < op1.len; i++)
        {
            outVec[i] = op1[i] + op2[i];
        }

        return outVec;
    }

    public static FloatVec operator *(FloatVec op1, FloatVec op2)
    {
        FloatVec outVec = new FloatVec(op1.len);

        for (int i = 0; i < op1.len; i++)
        {
            outVec[i] = op1[i] * op2[i];
        }

        return outVec;
    }

    //Multiply FloatVec by a float
    public static FloatVec operator *(float op1, FloatVec op2)
    {
        FloatVec outVec = new FloatVec(op2.len);

        for (int i = 0; i < op2.len; i++)
        {
            outVec[i] = op1 * op2[i];
        }

        return outVec;
    }

    //Divide FloatVec by a float
    public static FloatVec operator /(FloatVec op1, float op2)
    {
        // Float division by zero gives infinities or NaN per element instead of an exception.
        FloatVec outVec = new FloatVec(op1.len);

        for (int i = 0; i < op1.len; i++)
        {
            outVec[i] = op1[i] / op2;
        }

        return outVec;
    }

    public static FloatVec operator -(FloatVec op1, FloatVec op2)
    {
        FloatVec outVec = new FloatVec(op1.len);

        for (int i = 0; i < op1.len; i++)
        {
            outVec[i] = op1[i] - op2[i];
        }

        return outVec;
    }
    #endregion

    #region static functions
    public static FloatVec Zeros(int len)
    {
        FloatVec outVec = new FloatVec(len);

        for (int i = 0; i < len; i++)
        {
            outVec[i] = 0.0f;
        }

        return outVec;
    }

    public static FloatVec Ones(int len)
    {
        FloatVec outVec = new FloatVec(len);

        for (int i = 0; i < len; i++)
        {
            outVec[i] = 1.0f;
        }

        return outVec;
    }

    public static FloatVec FromArray(float[] toFV)
    {
        // The initializer replaces the array the constructor allocated with toFV itself. Later
        // writes through the vector therefore change the caller's array, and the reverse.
        FloatVec outVec = new FloatVec(toFV.Length)
        {
            arr = toFV
        };

        return outVec;
    }
    #endregion
}
