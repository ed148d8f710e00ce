/// <summary>
/// Two accrual kinds, Earned (value 0) and Purchased (value 1).
/// </summary>
public enum AccrualType
{
	Earned,
	Purchased
}
