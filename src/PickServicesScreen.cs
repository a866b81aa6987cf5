/// <summary>
/// The onboarding service picker: the same view as the My Services settings screen, shown from
/// the login scene (PickServicesScreenController).
/// </summary>
public class PickServicesScreen : MyServicesSettingsScreen
{
}
