// The host's input and screen: clicks, typing and toggles reach the named objects as a player's
// pointer and keyboard would, and the screen is the list of active Texts.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneHost
{
    /// <summary>The active object at a path of names from a root; "name[2]" is the third child of that name.</summary>
    public static GameObject FindActive(string path)
    {
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            int bracket = part.IndexOf('[');
            string name = bracket < 0 ? part : part.Substring(0, bracket);
            int index = bracket < 0 ? 0 : int.Parse(part.Substring(bracket + 1).TrimEnd(']'));
            var candidates = new List<Transform>();
            if (found == null)
            {
                foreach (var go in Object.FindObjectsOfType<GameObject>())
                    if (go.transform.parent == null) candidates.Add(go.transform);
            }
            else
            {
                foreach (Transform child in found) candidates.Add(child);
            }
            candidates = candidates.FindAll(t => t.name == name && t.gameObject.activeInHierarchy);
            if (index >= candidates.Count) return null;
            found = candidates[index];
        }
        return found == null ? null : found.gameObject;
    }

    static T Target<T>(string path) where T : Component
    {
        GameObject go = FindActive(path);
        T c = go == null ? null : go.GetComponent<T>();
        if (c == null) throw new KeyNotFoundException("no active " + typeof(T).Name + " at " + path);
        return c;
    }

    public static void Click(string path)
    {
        Target<Button>(path).OnPointerClick(new PointerEventData(EventSystem.current));
    }

    public static void Toggle(string path)
    {
        Target<UnityEngine.UI.Toggle>(path).OnPointerClick(new PointerEventData(EventSystem.current));
    }

    public static void Type(string path, string text)
    {
        Target<InputField>(path).text = text;
    }

    /// <summary>Path and text of every active Text, in hierarchy order.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var go in Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null && go.activeInHierarchy) Print(go.transform, go.name, sb);
        return sb.ToString();
    }

    static void Print(Transform t, string path, StringBuilder sb)
    {
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine(path + ": " + text.text);
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Print(child, path + "/" + child.name, sb);
    }
}
