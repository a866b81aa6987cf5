using UnityEngine;

/// <summary>
/// Base for details controllers; detailsScreen is borrowed from the linked ScreenController.
/// </summary>
public class AbstractDetailsScreenController : MonoBehaviour
{
	// an instance of a SceenController, used only to access its detailsScreen
	public ScreenController screenController;
	
	public DetailsScreenBase detailsScreen {
		get {
			return screenController.detailsScreen;
		}
	}
		
	/// <summary>
	/// The default does nothing and returns no breadcrumb data; subclasses override both.
	/// </summary>
	public virtual void Setup(object detailControllerData, string href = null)
	{
		
	}
	
	public virtual BreadcrumbModel.Data GetBreadcrumbData()
	{
		return null;
	}
}
