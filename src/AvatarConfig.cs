/*
 * Load swaps in the avatar list that JsonUtility parses from the given JSON text, so previous
 * entries are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 形象列表配置 {"list":[{"icon":..,"model":..}]}
/// </summary>
[System.Serializable]
public class AvatarConfig
{
    public List<AvatarItem> list = new List<AvatarItem>();

    public void Load(string text)
    {
        list = JsonUtility.FromJson<AvatarConfig>(text).list;
    }
}
