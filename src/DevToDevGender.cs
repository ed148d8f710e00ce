/// <summary>
/// Gender values, with Unknown as zero and thus the default.
/// </summary>
public enum DevToDevGender
{
	Unknown,
	Male,
	Female
}
