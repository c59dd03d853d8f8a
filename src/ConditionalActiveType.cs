/// <summary>
/// Two values, online and offline, distinguishing the two modes of a conditional activation.
/// </summary>
public enum ConditionalActiveType
{
	online,
	offline
}
