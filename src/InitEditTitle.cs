/*
 * At start, for each ToggleGroup under m_EditThird that has a Title child, each child of Title
 * gets a label. The label is the group's part label, a separator and the child's own name spaced
 * out; unknown group names give an empty part label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class InitEditTitle : MonoBehaviour
{
    public Transform m_EditThird;

    void Start()
    {
        ToggleGroup[] toggleGroupAry = m_EditThird.GetComponentsInChildren<ToggleGroup>(true);
        for (int i = 0; i < toggleGroupAry.Length; i++)
        {
            ToggleGroup item = toggleGroupAry[i];
            Transform title = item.transform.Find("Title");
            if (title != null)
            {
                int childCount = title.childCount;
                for (int j = 0; j < childCount; j++)
                {
                    Transform child = title.GetChild(j);
                    Text text = child.GetComponent<Text>();
                    // Drops the first three characters and puts a space after each remaining one,
                    // so a child named 01_Jaw becomes J a w with a trailing space. Each child
                    // needs a Text component and a name of at least three characters.
                    text.text = GetPartName(item.name) + " · " + child.name.Substring(3).Aggregate("", (c, ch) => c + ch + " ");
                }
            }
        }
    }

    string GetPartName(string partName)
    {
        string temp = string.Empty;
        switch(partName)
        {
            case "Shape":
                temp = "轮 廓";
                break;
            case "Face":
                temp = "脸 部";
                break;
            case "Eyebrow":
                temp = "眉 毛";
                break;
            case "Eye":
                temp = "眼 部";
                break;
            case "Nose":
                temp = "鼻 部";
                break;
            case "Mouth":
                temp = "嘴 巴";
                break;
            default:
                temp = "";
                break;
        }
        return temp;
    }
}
