/*
 * Scene-component copy of a speaker model's display and crossover fields, matching SpeakerModelSO
 * without its acoustic centre offset and preset list.
 */
using System.Numerics;
using UnityEngine;

public class SpeakerModels : MonoBehaviour
{
    public Sprite icon;
    public string modelName;
    public Mesh speakerMesh;
    public SpeakerModel modelEnumType;
    public float lpCutoff;
    public float hpCutoff;
    public float maxSPL;
    public FilterType filterTypeLP;
    public int filterOrderLP;
    public FilterType filterTypeHP;
    public int filterOrderHP;
}
