/*
 * A speaker preset's transfer function: a list of filter stages whose responses multiply. An
 * empty list gives all ones, so the preset leaves the response unchanged.
 */
using System.Collections.Generic;

[System.Serializable]
public class FilterStage
{
    public FilterType filterType;
    public float cutoffFreq;   // Hz
    public int order;
}

[System.Serializable]
public class FilterChain : IFilterChain
{
    public List<FilterStage> stages = new List<FilterStage>();

    public ComplexVec GetResp()
    {
        ComplexVec resp = ComplexVec.Ones(PlayerPreferences.sharedInstance.NumFreqs);
        foreach (FilterStage stage in stages)
        {
            resp = resp * ComplexVec.GetRespFunc(stage.filterType)(stage.cutoffFreq, stage.order);
        }
        return resp;
    }
}
