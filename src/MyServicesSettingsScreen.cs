/*
 * Renders sections and their service buttons into one LayoutList and reports clicks back by
 * service id. Initialize adds a header item for each section, followed by that section's services.
 * serviceListItems maps each button object to its id, so HandleServiceClick can raise
 * onServiceButtonClick and SetServiceStatus can restyle the matching buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MyServicesSettingsScreen : MonoBehaviour
{
	// Header buttons.
	public EvleniaButton closeButton;
	public EvleniaButton backButton;

	// Lists
	public GameObject sectionPrefab;
	public GameObject servicePrefab;
	public LayoutList list;
	/// <summary>
	/// Raised with the id of the clicked service; the listener decides the new state and calls
	/// SetServiceStatus.
	/// </summary>
	public event Action<string> onServiceButtonClick;
	
	// List items
	private readonly Dictionary<GameObject, string> sectionListItems = new Dictionary<GameObject, string>();
	private readonly Dictionary<GameObject, string> serviceListItems = new Dictionary<GameObject, string>();


	public void Initialize(Data data)
	{
		for (var sectionIndex = 0; sectionIndex < data.sections.Count; sectionIndex++) {
			var section = data.sections[sectionIndex];
			// Headers and services share one list, so each section's services follow its header in
			// add order.
			var sectionItem = list.Create<Transform>(sectionPrefab);
			sectionItem.name = section.name;
			sectionItem.GetComponentInChildren<UILabel>().text = section.name;
			sectionListItems.Add(sectionItem.gameObject, section.id);
			list.AddToList(sectionItem);

			for (var serviceIndex = 0; serviceIndex < section.services.Count; serviceIndex++) {
				var service = section.services[serviceIndex];
				
				var serviceListItem = list.Create<MyServicesListItem>(servicePrefab);
				serviceListItem.name = service.name;
				UIEventListener.Get(serviceListItem.gameObject).onClick += HandleServiceClick;
				serviceListItem.button.isButtonActive = service.startActive;
				// Several entries can hold the same id when a service appears in more than one
				// section.
				serviceListItems.Add(serviceListItem.gameObject, service.id);

				// A null texture leaves the prefab's icon unchanged. The lambda captures this
				// iteration's serviceListItem.
				ImageManager.instance.RequestImage(this, service.imagePath, texture => {
					if (texture == null) return;
					serviceListItem.icon.mainTexture = texture;
				}, true);

				list.AddToList(serviceListItem.transform);
			}
		}
	}

	public void SetServiceStatus(string serviceId, bool active)
	{
		// Linear scan that updates every list item whose id matches (one per section).
		foreach (var serviceListItem in serviceListItems) {
			if (serviceListItem.Value != serviceId) continue;

			var evleniaButton = serviceListItem.Key.GetComponent<EvleniaButton>();
			evleniaButton.isButtonActive = active;
		}
	}
	
	private void HandleServiceClick(GameObject serviceButton)
	{
		if (onServiceButtonClick == null) return;
		// The lookup is by the clicked object, so a service shown in several sections reports the
		// same id from each of them.
		onServiceButtonClick(serviceListItems[serviceButton]);
	}

	public class Data
	{
		public List<ServiceSection> sections;
	}

	public class ServiceSection
	{
		public string id;
		public string name;
		public List<Service> services;
	}

	public class Service
	{
		public string id;
		public string name;
		public string imagePath;
		public bool startActive;
	}
}
