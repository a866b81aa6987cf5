/*
 * Generic JSON helpers: on a parse failure Deserialize shows a localized message and rethrows, and
 * Serialize writes only objects of exactly the type T.
 */
using System;
using JsonFx.Json;

namespace SafeJson {
    public class SafeJson<T> {
        public static T Deserialize(string json) {
            try {
                return JsonReader.Deserialize<T>(json);
            } catch (Exception e) {
                // The user sees the message before the exception goes on to the caller.
                SytarixUtils vUtil = new SytarixUtils();
                vUtil.showMessage(Localization.instance.Get("Mission Control Title"), Localization.instance.Get("Mission Control Message"));
                throw e;
            }
        }
        
        public static string Serialize(object data) {
            // A subclass of T returns null, and a null data argument throws when GetType is
            // called.
            if(typeof(T) == data.GetType()) { 
                return JsonWriter.Serialize(data);       
            }
            
            return null;
        }
    }
}
