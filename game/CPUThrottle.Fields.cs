public partial class CPUThrottle {
	public int timeLeft;
	/// <summary>
	/// Both fields start at zero until something assigns them.
	/// </summary>
	public float capFps;
}
