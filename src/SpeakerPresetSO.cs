/*
 * Asset pairing a preset name with a filter-chain frequency response.
 */
using UnityEngine;

[CreateAssetMenu]
public class SpeakerPresetSO : ScriptableObject
{
    public string presetName;
    public IFilterChain presetTF;
} 
