/*
 * Serializable makeup list, starting empty; each MakeupItem names a property and a texture with a
 * float densityValue.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MakeupJson
{
    [SerializeField]
    public List<MakeupItem> listMakeupData = new List<MakeupItem>();
    [System.Serializable]
    public class MakeupItem
    {
        public string property;
        public string texture;
        public float densityValue;
    }
}
