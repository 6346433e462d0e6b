/*
 * Serializable data containers: the main class holds four lists of entries, and each entry is a
 * name with integer lists for transform and option values.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class GSE_MainClass
{
    public List<GSE_SubClass> InGamePlane = new List<GSE_SubClass>();
    public List<GSE_SubClass> InGameObject = new List<GSE_SubClass>();
    public List<GSE_SubClass> InGamePlayer = new List<GSE_SubClass>();
    public List<GSE_SubClass> InGameMissionObject = new List<GSE_SubClass>();
}

[System.Serializable]
public class GSE_SubClass 
{
    public string Name;
    public List<int> Transform = new List<int>();
    public List<int> Option = new List<int>();
}
