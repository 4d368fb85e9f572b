/*
 * Load replaces list with the list that JsonUtility parses from the given JSON text, so earlier
 * entries are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动作列表配置 {"list":[{"icon":..,"path":..}]}
/// </summary>
[System.Serializable]
public class ActionConfig
{
    public List<ActionItem> list = new List<ActionItem>();

    public void Load(string text)
    {
        list = JsonUtility.FromJson<ActionConfig>(text).list;
    }
}
