/*
 * Holds the server's service filter catalog and the user's media-type and my-services view
 * choices. RequestServiceFilterData starts a fetch. Update polls that request each frame, and when
 * a response arrives ProcessServiceFiltersRequest parses it into serviceFilterDataResults, sets
 * modelIsReady and raises OnModelReady. The query methods all read that shared result, so callers
 * should wait for the ready event. SetServiceSelected edits the "myservices" preset in place,
 * sends it through the update request and raises OnServicesChange, while the two view settings
 * live in the prefs singleton rather than in fields.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using System.Collections.Generic;
using SafeJson;

using System.Linq;

namespace GlobalServiceFilter {
    /// <summary>
    /// Root of the parsed filter response; ProcessServiceFiltersRequest replaces the whole object
    /// on each fetch.
    /// </summary>
    public class ServiceFilterData {
        public Status status;
        public CategoryFilter[] category_filters;
        public ServiceFilterPreset[] service_filter_presets;
        public ServiceFilter[] service_filters;
        public bool enabled;
    }

    public class Status {
        public string message;
        public int code;
    }

    public class CategoryFilter {
        public string name, id;
    }

    public class ServiceFilterPreset {
        /// <summary>
        /// Ids of the ServiceFilter entries that belong to this preset.
        /// </summary>
        public string[] service_filters;
        
        public string name, id;
    }
    
    public class ServiceFilter {
        public string image, provider, name, id;
    }
}

public class ServiceFilterModel : MonoBehaviour {

    public static String SERVICE_IMAGE_SETTINGS = "settings";
    public static String SERVICE_IMAGE_BANNER_TV = "banner_tv";
    public static String SERVICE_IMAGE_BANNER_MOVIE = "banner_movie";
    public static String SERVICE_IMAGE_ICON = "icon";
    public static String SERVICE_IMAGE_ONBOARDING = "onboarding";
    public static String SERVICE_IMAGE_TV_ACTION = "tv_action";
    public enum VisibleMediaType : int {Both, Movies, TV};
    public enum ServiceFilter : int {All, MyServices};

    /// <summary>
    /// Backed by the prefs int. The setter stores the cast value before notifying, so handlers
    /// already read the new value.
    /// </summary>
    public VisibleMediaType visibleMediaType {
        get {
            return (VisibleMediaType) EvleniaPrefs.instance.visibleMediaType;
        }

        set {
            EvleniaPrefs.instance.visibleMediaType = (int) value;
            if (OnVisibleMediaTypeChange != null) {
                OnVisibleMediaTypeChange();
            }
        }
    }

    public bool showOnlyMyServices {
        get {
            return EvleniaPrefs.instance.showOnlyMyServices;
        }

        set {
            EvleniaPrefs.instance.showOnlyMyServices = value;
            if (OnVisibleServiceTypeChange != null) {
                OnVisibleServiceTypeChange();
            }
        }
    }

    public event Action OnModelReady;
    public event Action OnVisibleMediaTypeChange;
    public event Action OnVisibleServiceTypeChange;
    public event Action<Dictionary<String, bool>> OnServicesChange;

    public bool modelIsReady {
        get; 
        private set;
    }
    
    private EvleniaApiServiceFilter mGetServiceFilter;

    private EvleniaApiServiceFilterUpdate mUpdateServiceFilter;

    private GlobalServiceFilter.ServiceFilterData serviceFilterDataResults;

    /// <summary>
    /// Both request objects are created once here and reused; each later fetch only calls init and
    /// run again.
    /// </summary>
    void Awake() {
        modelIsReady = false;
        mGetServiceFilter = new EvleniaApiServiceFilter();
        mUpdateServiceFilter = new EvleniaApiServiceFilterUpdate();
    }
    
    /// <summary>
    /// A non-null list means a response has arrived, and only its first entry is parsed.
    /// </summary>
    void Update() {
        List<string> results = mGetServiceFilter.Dequeue();
        if (results != null) {
            ProcessServiceFiltersRequest(results[0]);
        }
    }

    /// <summary>
    /// Writes both prefs directly instead of through the property setters, so one
    /// OnVisibleServiceTypeChange is raised for the pair.
    /// </summary>
    public void SetFilterAndServiceTypes(int filterType, bool showOnlyMyServices) {
        EvleniaPrefs.instance.visibleMediaType = filterType;
        EvleniaPrefs.instance.showOnlyMyServices = showOnlyMyServices;
        
        if (OnVisibleServiceTypeChange != null) {
            OnVisibleServiceTypeChange();
        }
    }
    
    /// <summary>
    /// After this, GetServicePresetsExcept, SetServiceSelected and GetServiceByServiceID need a new
    /// fetch before use, while IsServiceInPreset returns false.
    /// </summary>
    public void ClearData() {
        modelIsReady = false;
        serviceFilterDataResults = null;
    }
    
    /// <summary>
    /// The ready flag is cleared first, so callers that check modelIsReady wait for the new
    /// response instead of using old data.
    /// </summary>
    public void RequestServiceFilterData() {
        modelIsReady = false;
        
        mGetServiceFilter.init();
        mGetServiceFilter.run();
    }

    public GlobalServiceFilter.ServiceFilterPreset[] GetServicePresetsExcept(params string[] excludePresetIds) {
        // With no ids passed, the stored array itself is returned, not a copy. For example,
        // excluding "myservices" from presets [a, myservices] gives a new array [a].
        if (excludePresetIds.Length > 0) {
            return (from preset in serviceFilterDataResults.service_filter_presets where !excludePresetIds.Contains(preset.id) select preset).ToArray();
        }
        
        return serviceFilterDataResults.service_filter_presets;
    }

    public void SetServiceSelected(Dictionary<string, bool> serviceChanges) {
        // Finds the user's own preset by its fixed id. If the server sent none, an empty one is
        // created and appended so later calls find it.
        GlobalServiceFilter.ServiceFilterPreset myServices = (from preset in serviceFilterDataResults.service_filter_presets where preset.id == "myservices" select preset).FirstOrDefault();

        if (myServices == null) {
            List<GlobalServiceFilter.ServiceFilterPreset> presetsList = serviceFilterDataResults.service_filter_presets.ToList();
            myServices = new GlobalServiceFilter.ServiceFilterPreset();
            myServices.id = "myservices";
            myServices.name = "My Services";
            myServices.service_filters = new string[0];
            presetsList.Add(myServices);
            // Arrays can't grow, so the stored presets array is replaced by a rebuilt one.
            serviceFilterDataResults.service_filter_presets = presetsList.ToArray();
        }

        List<String> myServicesList = myServices.service_filters.ToList();
        
        // A true value adds an id not yet listed, a false value removes a listed one, and a change
        // that already matches is skipped, so duplicates never enter. For example, [a, b] with {b:
        // true, c: true, a: false} becomes [b, c].
        foreach (String serviceId in serviceChanges.Keys) {
            if (serviceChanges[serviceId] && !myServicesList.Contains(serviceId)) {
                myServicesList.Add(serviceId);
            } else if(!serviceChanges[serviceId] && myServicesList.Contains(serviceId)) {
                myServicesList.Remove(serviceId);
            }
        }
        myServices.service_filters = myServicesList.ToArray();
        
        // The whole edited preset is sent, not only the changed ids.
        mUpdateServiceFilter.init(myServices);
        mUpdateServiceFilter.run();

        
        // Listeners receive the caller's change map, not the resulting list.
        if (OnServicesChange != null) {
            OnServicesChange(serviceChanges);
        }
    }

    /// <summary>
    /// Returns null when no filter has that id.
    /// </summary>
    public GlobalServiceFilter.ServiceFilter GetServiceByServiceID(string serviceId) {
        return (from service in serviceFilterDataResults.service_filters where service.id == serviceId select service).FirstOrDefault();
    }

    /// <summary>
    /// Can be called before data arrives: missing data, a missing preset or an empty preset all
    /// give false.
    /// </summary>
    public bool IsServiceInPreset(string serviceId, string presetId) {
        if (serviceFilterDataResults == null || serviceFilterDataResults.service_filter_presets == null) {
            return false;
        }

        GlobalServiceFilter.ServiceFilterPreset myServices = (from preset in serviceFilterDataResults.service_filter_presets where preset.id == presetId select preset).FirstOrDefault();
        if (myServices == null || myServices.service_filters == null || myServices.service_filters.Length == 0) {
            return false;
        }

        return (from service in myServices.service_filters where service == serviceId select service).Count() > 0;
    }
    
    /// <summary>
    /// Replaces any earlier results as a whole before signalling readiness.
    /// </summary>
    private void ProcessServiceFiltersRequest(string jsonResult) {
        serviceFilterDataResults =
            SafeJson<GlobalServiceFilter.ServiceFilterData>.Deserialize(jsonResult);
        
        modelIsReady = true;

        if (OnModelReady != null) {
            OnModelReady();
        }
    }
}
