/*
 * Pairs an ad zone identifier with its zone type; the constructor sets both.
 */
using UnityEngine;

public class ADCVideoZone
{

    public ADCVideoZoneType zoneType;
    public string zoneId = string.Empty;

    public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
    {
        zoneId = newZoneId;
        zoneType = newVideoZoneType;
    }
}
