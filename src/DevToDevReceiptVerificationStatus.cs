/// <summary>
/// Five receipt verification outcomes; Valid is zero, the default value.
/// </summary>
public enum DevToDevReceiptVerificationStatus
{
	Valid,
	Invalid,
	InternalError,
	Sanbox,
	ServerError
}
