/// <summary>
/// Opens a mail composer with the given subject and body, passing an empty first argument and true.
/// </summary>
public abstract class EvleniaEmailAbstract
{
	public abstract void showEmailComposer(string Subject, string Body);
}

public class EvleniaEmail : EvleniaEmailAbstract
{
	public override void showEmailComposer(string Subject, string Body)
	{
		EtceteraBinding.showMailComposer(string.Empty, Subject, Body, true);
	}
}
