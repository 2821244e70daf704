/*
 * Serializable shapes for JsonUtility; JSON keys must match these field names exactly, such as
 * SpreadUIList.
 */
using System.Collections.Generic;
using UnityEngine;

public class JsonAnalysis {}

[System.Serializable]
public class SpreadUIData
{
    public List<SpreadUINode> SpreadUIList;
}

[System.Serializable]
public class SpreadUINode
{
    public string Name;
    public string GlobalName;
    public string Packname;
    public string Sprite;
}
