/*
 * Serializable bundle grouping one DeformJson, one Apperance and one MakeupJson.
 */
using UnityEngine;
[System.Serializable]
public class DeformItem
{
    public DeformJson deform;
    public Apperance apperance;
    public MakeupJson makeup;
}
