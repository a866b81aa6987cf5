/// <summary>
/// Message variant exposing a Facebook link button and a share checkbox.
/// </summary>
public class NoContentLinkFacebook : NoContentMessage
{
	public UIButton linkFacebookButton;
	public UICheckbox facebookShareCheckbox;
}
