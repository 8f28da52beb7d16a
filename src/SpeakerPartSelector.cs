/*
 * Maps a speaker model enum to that model's assets and to its complex frequency response. Awake
 * indexes the serialized SpeakerModelSO list by each asset's modelEnumType and publishes the
 * component as SharedInstance, so a lookup from another component needs this Awake to have run
 * first. The getters each read one field from the indexed asset. GetFullFR multiplies the low-pass
 * and high-pass filter responses, and then the chosen preset's transfer response when the model
 * has presets.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

// A script to select the correct crossover filters with associated cutoffs based on the enum type of the speaker/model
// When a new speaker is placed on the table, this will load the TF data for that model and build the necessary filters

public class SpeakerPartSelector : MonoBehaviour
{
    public static SpeakerPartSelector SharedInstance;
    [SerializeField] public List<SpeakerModelSO> speakerModelsList;
    public Dictionary<SpeakerModel, SpeakerModelSO> modelToModels;

    void Awake()
    {
        SharedInstance = this;
        modelToModels = new Dictionary<SpeakerModel, SpeakerModelSO>();
        // Dictionary.Add throws on a second asset with the same modelEnumType, so each enum value
        // may appear only once in the list.
        foreach (SpeakerModelSO model in speakerModelsList)
        {
            modelToModels.Add(model.modelEnumType, model);
        }
    }

    public int GetNumSpeakerModels()
    {
        return this.speakerModelsList.Count;
    }

    public Mesh GetMeshByModel(SpeakerModel model)
    {
        // Every by-model getter uses the indexer, which throws KeyNotFoundException for a model
        // that has no asset in the list.
        return modelToModels[model].speakerMesh;
    }

    public string GetSpeakerModelnameByModel(SpeakerModel model)
    {
        return modelToModels[model].modelName;
    }

    public Sprite GetSpeakerSpriteByModel(SpeakerModel model)
    {
        return modelToModels[model].icon;
    }

    public float GetLPFreq(SpeakerModel model)
    {
        return modelToModels[model].lpCutoff;
    }

    public float GetHPFreq(SpeakerModel model)
    {
        return modelToModels[model].hpCutoff;
    }

    public float GetMaxSPL(SpeakerModel model)
    {
        return modelToModels[model].maxSPL;
    }

    public FilterType GetLPFilterType(SpeakerModel model)
    {
        return modelToModels[model].filterTypeLP;
    }

    public int GetLPFilterOrder(SpeakerModel model)
    {
        return modelToModels[model].filterOrderLP;
    }

    public FilterType GetHPFilterType(SpeakerModel model)
    {
        return modelToModels[model].filterTypeHP;
    }

    public int GetHPFilterOrder(SpeakerModel model)
    {
        return modelToModels[model].filterOrderHP;
    }

    private ComplexVec GetBaseFR(SpeakerModel model)
    {
        FilterType filterTypeLP = GetLPFilterType(model);
        int orderLP = GetLPFilterOrder(model);
        float freqLP = GetLPFreq(model);
        FilterType filterTypeHP = GetHPFilterType(model);
        int orderHP = GetHPFilterOrder(model);
        float freqHp = GetHPFreq(model);

        // GetRespFunc picks the response builder for the filter type, and each builder is then
        // called with a cutoff frequency and an order.
        Func<float, int, ComplexVec> respFuncLP = ComplexVec.GetRespFunc(filterTypeLP);
        Func<float, int, ComplexVec> respFuncHP = ComplexVec.GetRespFunc(filterTypeHP);

        ComplexVec filtResultLP = respFuncLP(freqLP, orderLP);
        ComplexVec filtResultHP = respFuncHP(freqHp, orderHP);
        return filtResultLP * filtResultHP;  // Element-by-element multiplication
    }

    private ComplexVec GetPresetFR(SpeakerModel model, int preset)
    {
        // The preset number goes straight into presetList, so it must lie in 0..Count-1.
        // PointSource starts at preset 0.
        return modelToModels[model].presetList[preset].presetTF.GetResp();
    }

    public ComplexVec GetFullFR(SpeakerModel model, int currPreset)
    {
        ComplexVec baseFR = GetBaseFR(model);
        // With no presets the preset number is ignored and only the crossover product is returned,
        // e.g. GetFullFR(model, 3) then equals GetBaseFR(model).
        if (modelToModels[model].presetList.Count == 0)
        {
            Debug.Log("No presets found!");
            return baseFR;
        }
        else
        {
            return baseFR * GetPresetFR(model, currPreset);
        }    
    }

}
