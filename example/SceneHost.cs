// The host's input and screen: clicks, typing and toggles reach the named objects as a player's
// pointer and keyboard would, and the screen is the list of active Texts.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneHost
{
    public static GameObject FindActive(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (var go in Object.FindObjectsOfType<GameObject>())
        {
            if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
            Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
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
