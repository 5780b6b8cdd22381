/*
 * Holds a list of GalaxyInfo entries, which starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;


public class AllGalaxyInfo
{
    public List<GalaxyInfo> galaxyInfoList = new List<GalaxyInfo>();
}
