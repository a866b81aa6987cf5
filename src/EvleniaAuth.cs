/// <summary>
/// Logs in with one call: initialize stores the credentials, then run starts the request.
/// </summary>
public class EvleniaAuth : EvleniaApiLogin
{	
	
	public void login(string name, string password)
	{
		initialize(name, password);
		run();
	}	
}
