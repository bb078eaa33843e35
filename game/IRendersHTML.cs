/// <summary>
/// Elements that describe themselves with HTML markup implement this interface. They provide
/// a short, concise rendering and a detailed one.
/// </summary>

public interface IRendersHTML
{
	/// <summary>
	/// Short rendering; htmlDetailed gives the long one.
	/// </summary>
	string html { get; }
	string htmlDetailed { get; }
}
