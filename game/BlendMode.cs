/// <summary>
/// A list of all supported blend modes on the game objects.
/// </summary>

public enum BlendMode
{
	/// <summary>
	/// No transparency -- a simple copy operation.
	/// </summary>

	Copy,

	/// <summary>
	/// Multiplicative blending.
	/// </summary>

	Multiply,

	/// <summary>
	/// Extremely strong multiplicative blending.
	/// </summary>

	MultiplyDouble,

	/// <summary>
	/// Addition operation.
	/// </summary>

	Add,
	
	/// <summary>
	/// Smooth addition (White + White = Grey).
	/// </summary>

	AddSmoooth,

	/// <summary>
	/// Default transparency blending.
	/// </summary>

	Blend,

	/// <summary>
	/// Pre-multiplied alpha.
	/// </summary>

	Premul,
}
