/*
 * Serializable table rows: TableDef supplies the integer id, and RoleDef extends it with face,
 * bundle and bone settings.
 */
using System;
using UnityEngine;

[Serializable]
public class TableDef
{
    public int id;
}
[Serializable]
public class RoleDef : TableDef
{
    public string name;
    public bool male;
    public string shortCutImage;
    public string Facemodel;
    public string Facetexture;
    public string assetbundle;
    public float face_zero_pointy;
    public FacebonesDef facebones;
}
