/*
 * Builds the editable "my services" screen from service presets and keeps the user's toggles until
 * the window is left. Awake creates the screen and requests filter data. When the model reports
 * ready, InitializeScreen turns each preset except "myservices" and "all-services" into a section
 * of service buttons. Each click flips a pending state in changedServices. Back and close both
 * push those pending states to the model, refresh rotors and then navigate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MyServicesSettingsController2 : MonoBehaviour
{
	private MyServicesSettingsScreen screen;
	private GameObject sceneScripts;
	private GameObject globalScripts;
	private ServiceFilterModel serviceFilterModel;
	private bool isInitialized;
	private MiddlewareStatusModel middlewareStatusModel;
	private BrowseModel browseModel;
	/// <summary>
	/// Maps a service id to its wanted membership in "myservices". An entry stays after being
	/// toggled back to its start value, so the whole map is sent whenever it is non-empty.
	/// </summary>
	private readonly Dictionary<string, bool> changedServices = new Dictionary<string, bool>();
	
	
	private void Awake()
	{
		globalScripts = GameObject.FindWithTag("Global Scripts");
		sceneScripts = GameObject.FindWithTag("Scene Scripts");

		serviceFilterModel = globalScripts.GetComponent<ServiceFilterModel>();
		middlewareStatusModel = globalScripts.GetComponent<MiddlewareStatusModel>();
		browseModel = sceneScripts.GetComponent<BrowseModel>();

		browseModel.OnDeepLinking += OnDeepLink;

		screen = UICamera.mainCamera
			.Create<MyServicesSettingsScreen>(Prefabtory.instance.settings.myServicesSettingsScreen);

		serviceFilterModel.OnModelReady += HandleServiceFilterModelReady;
		// Subscribing before the request means a ready event raised during the request still
		// reaches the handler.
		serviceFilterModel.RequestServiceFilterData();

		// Buttons.
		UIEventListener.Get(screen.backButton.gameObject).onClick += HandleBackClick;
		UIEventListener.Get(screen.closeButton.gameObject).onClick += HandleCloseClick;

		screen.onServiceButtonClick += HandleServiceButtonClick;
	}
	
	
	private void OnDestroy()
	{
		browseModel.OnDeepLinking -= OnDeepLink;

		if (screen != null)
		{
			Destroy(screen.gameObject);

			serviceFilterModel.OnModelReady -= HandleServiceFilterModelReady;
		}
	}

	private void HandleBackClick(GameObject go)
	{
		// Only services the user clicked are sent, and nothing is sent if none were clicked.
		if (changedServices.Count > 0)
			serviceFilterModel.SetServiceSelected(changedServices);

		sceneScripts.BroadcastMessage(Messages.RefreshRotors);
		sceneScripts.BroadcastMessage("IntentWindowNavBack");
	}

	private void OnDeepLink()
	{
		// Deep links take the close path, so pending toggles are saved and the whole window is
		// terminated rather than stepping back.
		HandleCloseClick(null);
	}

	private void HandleCloseClick(GameObject go)
	{
		if (changedServices.Count > 0)
			serviceFilterModel.SetServiceSelected(changedServices);

		sceneScripts.BroadcastMessage(Messages.RefreshRotors);
		sceneScripts.BroadcastMessage("IntentWindowNavTerminate");
	}


	private void HandleServiceFilterModelReady()
	{
		InitializeScreen();
	}

	private void InitializeScreen()
	{
		// The flag keeps a repeated ready event from adding a second copy of every section.
		if (isInitialized)
			return;

		isInitialized = true;

		// Get all service filters excluding the ones for this screen.
		var servicePresets = serviceFilterModel.GetServicePresetsExcept(new[] { "myservices", "all-services" });

		var data = new MyServicesSettingsScreen.Data {
			sections = new List<MyServicesSettingsScreen.ServiceSection>()
		};

		for (var i = 0; i < servicePresets.Length; i++) {
			var servicePreset = new MyServicesSettingsScreen.ServiceSection {
				id = servicePresets[i].id,
				name = servicePresets[i].name,
				services = new List<MyServicesSettingsScreen.Service>()
			};

			data.sections.Add(servicePreset);

			var servicesInPreset = servicePresets[i].service_filters;
			for (var j = 0; j < servicesInPreset.Length; j++) {
				var service = serviceFilterModel.GetServiceByServiceID(servicesInPreset[j]);

				var serviceButton = new MyServicesSettingsScreen.Service {
					id = service.id,
					name = service.name,
					imagePath = middlewareStatusModel.GetPathToServiceImage(service.id, ServiceFilterModel.SERVICE_IMAGE_SETTINGS),
					startActive = serviceFilterModel.IsServiceInPreset(service.id, "myservices")
				};

				// data.sections[i] is the section just added for preset i, because exactly one
				// section is appended per preset, in order.
				data.sections[i].services.Add(serviceButton);
			}
		}

		screen.Initialize(data);
	}

	private void HandleServiceButtonClick(string serviceId)
	{
		// The first click stores the opposite of the model's current membership, and later clicks
		// flip the stored value. For a service already in "myservices", the first click stores
		// false and the second stores true.
		if (changedServices.ContainsKey(serviceId))
			changedServices[serviceId] = !changedServices[serviceId];
		else
			changedServices.Add(serviceId, !serviceFilterModel.IsServiceInPreset(serviceId, "myservices"));

		screen.SetServiceStatus(serviceId, changedServices[serviceId]);
	}
}
