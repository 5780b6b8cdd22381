/// <summary>
/// The sky behind a building: shows the window's sky model of the building's era, and holds the
/// layer the sky floaters fly in (FlotageRoot_Sky).
/// </summary>
public class SkyItem : UIBase
{
    public void InitItem(Era era, BuildingWindow buildingWindow)
    {
        GetRawImage("RawImage_Sky").texture = buildingWindow.GetSkyByEra(era).renderTexture;
    }
}
