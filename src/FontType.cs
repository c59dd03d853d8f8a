/// <summary>
/// Font kinds: an undef value plus standard, bold and counter fonts.
/// </summary>
public enum FontType
{
	undef,
	std,
	bold,
	counter
}
