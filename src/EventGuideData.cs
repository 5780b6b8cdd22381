using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sent by gameplay through GlobalEvent to start the event guide of guideStartKey on the objects
/// it names: window items to highlight (2D) and world objects to lift above the mask (3D).
/// </summary>
public class EventGuideData
{
    public string guideStartKey;
    public UIWindowBase window;
    public List<GameObject> highLight2DItemObjects;
    public List<GameObject> highLight3DObjects;

    public EventGuideData()
    {
    }

    public EventGuideData(string guideStartKey, UIWindowBase window, List<GameObject> highLight2DItemObjects, List<GameObject> highLight3DObjects)
    {
        this.guideStartKey = guideStartKey;
        this.window = window;
        this.highLight2DItemObjects = highLight2DItemObjects;
        this.highLight3DObjects = highLight3DObjects;
    }
}
