using System.Collections.Generic;

/// <summary>
/// Holds the vertex pair data that welds a part mesh onto the head mesh (Mesh/Combined pair files).
/// </summary>
public class MeshVerticesPairSelectorTools
{
    [System.Serializable]
    public class MeshVerticesPairJson
    {
        public List<MeshVerticesPairItem> items;
    }

    /// <summary>
    /// keyArray[0] is the head vertex; valueArray[0] is the part's anchor vertex and the rest move
    /// with it.
    /// </summary>
    [System.Serializable]
    public class MeshVerticesPairItem
    {
        public List<int> keyArray;
        public List<int> valueArray;
    }
}
