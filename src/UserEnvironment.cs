/*
 * Serializable environment choice stored as three integers: Background, Stage and Light.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class UserEnvironment
{
    public int Background;
    public int Stage;
    public int Light;
}
