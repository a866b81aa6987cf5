/// <summary>
/// Outcome of an API request, as the API classes report it in errorCode.
/// </summary>
public enum EvleniaErrorCodes
{
	NoError,
	NoInternetConnection,
	NotHandled,
	NullData,
	Forbidden
}
