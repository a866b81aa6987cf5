/// <summary>
/// Message variant exposing a label for showing text in the panel.
/// </summary>
public class NoContentGenericText : NoContentMessage
{
	public UILabel label;
}
