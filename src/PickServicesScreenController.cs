/*
 * Shows a new user the service presets as sections of selectable services, tracks each choice, and
 * saves them when the picker closes. Awake creates the screen and builds it at once if the filter
 * model is ready; otherwise it subscribes to the model's ready event and requests the data. The
 * changedServices map is shared: InitializeScreen fills it, button clicks toggle it, and the close
 * handler passes it to the model before completing registration.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Displays a service picker for a new user. 
/// </summary>
public class PickServicesScreenController : MonoBehaviour
{
	private PickServicesScreen screen;
	private GameObject sceneScripts;
	private GameObject globalScripts;
	private ServiceFilterModel serviceFilterModel;
	/// <summary>
	/// Maps service id to its selected state; this is what gets saved on close.
	/// </summary>
	private Dictionary<string,bool> changedServices = new Dictionary<string, bool>();
	/// <summary>
	/// Guards InitializeScreen, which both Awake and the ready event can reach, so sections are not
	/// built twice.
	/// </summary>
	private bool isInitialized;
	private MiddlewareStatusModel middlewareStatusModel;
	private OnBoardingModel onBoardingModel;

	private void Awake()
	{
		globalScripts = GameObject.FindWithTag ("Global Scripts");
		sceneScripts = GameObject.FindWithTag ("Scene Scripts");
		serviceFilterModel = globalScripts.GetComponent<ServiceFilterModel>();
		middlewareStatusModel = globalScripts.GetComponent<MiddlewareStatusModel>();
		onBoardingModel = sceneScripts.GetComponent<OnBoardingModel>();

		// The screen is created before the readiness check because InitializeScreen fills it.
		screen = PrefabtoryExtensions.Create<PickServicesScreen>(UICamera.mainCamera, LoginPrefabtory.instance.servicesScreen);

		if(serviceFilterModel.modelIsReady)
		{
			EvleniaLogger.instance.Log("service filter model is ready", false);
			InitializeScreen();
		}
		else
		{
			EvleniaLogger.instance.Log("service filter model is not ready", false);
			// The handler is attached before the request so it is in place when the data arrives.
			serviceFilterModel.OnModelReady+= HandleServiceFilterModelReady;
			serviceFilterModel.RequestServiceFilterData();
		}

		screen.onServiceButtonClick += HandleServiceButtonClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;
	}

	private void OnDestroy()
	{
		if (screen != null)
		{
			Destroy(screen.gameObject);
			serviceFilterModel.OnModelReady -= HandleServiceFilterModelReady;
		}
	}
	
	/// <summary>
	/// Fired when a deep link arrives; closes the picker as if the close button was clicked
	/// </summary>
	private void OnDeepLink()
	{
		HandleCloseClick(null);
	}
	
	private void HandleCloseClick(GameObject go)
	{
		// With an empty map nothing is saved, but registration still completes.
		if(changedServices.Count>0)
			serviceFilterModel.SetServiceSelected(changedServices);

		onBoardingModel.NotifyRegistrationComplete();
	}

	private void HandleServiceFilterModelReady()
	{
		EvleniaLogger.instance.Log("service filter model is now ready", false);

		InitializeScreen();
	}

	private void InitializeScreen()
	{
		if(isInitialized)
			return;
		isInitialized = true;

		// Each remaining preset becomes one section, in array order.
		GlobalServiceFilter.ServiceFilterPreset[] presets = serviceFilterModel.GetServicePresetsExcept("myservices", "all-services");
		PickServicesScreen.Data data = new PickServicesScreen.Data();
		data.sections = new List<PickServicesScreen.ServiceSection>();

		for (int i = 0; i < presets.Length; i++) 
		{
			PickServicesScreen.ServiceSection section = new PickServicesScreen.ServiceSection();
			section.id = presets[i].id;
			section.name = presets[i].name;
			section.services = new List<PickServicesScreen.Service>();
			data.sections.Add(section);
			
			for (int j = 0; j < presets[i].service_filters.Length; j++) 
			{
				GlobalServiceFilter.ServiceFilter service = serviceFilterModel.GetServiceByServiceID(presets[i].service_filters[j]);
			
				PickServicesScreen.Service myservice = new PickServicesScreen.Service();
				myservice.id = service.id;
				myservice.name = service.name;
                myservice.imagePath = middlewareStatusModel.GetPathToServiceImage(service.id, ServiceFilterModel.SERVICE_IMAGE_SETTINGS);
				myservice.startActive = true;
				// data.sections[i] is the section just added for preset i, since one section is
				// added per preset.
				data.sections[i].services.Add(myservice);
			
				// Every listed service is recorded as on at build time, so closing without taps
				// still saves all of them as selected. A service id may appear in two presets.
				changedServices[service.id] = true;
			}
		}
		screen.Initialize(data);
	}

	void HandleServiceButtonClick (string serviceId)
	{
		// Known ids flip, so after setup the first tap turns a service off. An unseen id starts as
		// the opposite of its membership in "myservices".
		if(changedServices.ContainsKey(serviceId))
			changedServices[serviceId] = !changedServices[serviceId];
		else
			changedServices.Add(serviceId, !serviceFilterModel.IsServiceInPreset(serviceId, "myservices"));

		// Keeps the button's display in step with the stored state.
		screen.SetServiceStatus(serviceId, changedServices[serviceId]);
	}
}
