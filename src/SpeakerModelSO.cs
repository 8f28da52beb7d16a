/*
 * Editor-created asset for one speaker model: icon, mesh, crossover cutoffs, filter types and
 * orders, maximum SPL and presets. SpeakerPartSelector indexes these assets by modelEnumType.
 */
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu]
public class SpeakerModelSO : ScriptableObject
{
    public Sprite icon;
    public string modelName;
    public Mesh speakerMesh;
    public SpeakerModel modelEnumType;
    public Vector3 acousticCenterOffset;
    public float lpCutoff;
    public float hpCutoff;
    public float maxSPL;
    public FilterType filterTypeLP;
    public int filterOrderLP;
    public FilterType filterTypeHP;
    public int filterOrderHP;
    public List<SpeakerPresetSO> presetList;
}
