/*
 * Serializable holder pairing a resource name with Unity object instances.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InstanceCache
{
    public string Resource;
    public List<UnityEngine.Object> Instances = new List<UnityEngine.Object>();
}
