/*
 * Holds the data one giant cat request view needs.
 */
using UnityEngine;

public class GiantCatRequestUIData
{
    public string l_greatnessCatKey;

    public GiantCatStoryDataGenerate data;
    public CatStatusEnum catState;
    public GiantCatRequestData requestData;
}
