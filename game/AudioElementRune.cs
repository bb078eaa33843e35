/// <summary>
/// One sound of a SoundZoneRune. Zero radii and times are replaced by the zone's defaults.
/// </summary>
[System.Serializable]
public class AudioElementRune
{
	public string soundName = "";
	public float probability;
	public float radius;
	public float maxRadius;
	public float minTime;
	public float maxTime;
}
