/// <summary>
/// Only used as a field type; no members are read.
/// </summary>
[System.Serializable]
public class FacebonesDef
{
}
