/// <summary>
/// The categories of sound whose volumes AudioManager scales.
/// </summary>
public enum AudioType
{
	Effect
}
