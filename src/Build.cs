using UnityEngine;

/// <summary>
/// A scene-wide holder for the build type, store and build string, reached through Instance.
/// </summary>
public class Build : MonoBehaviour
{
    private static Build _instance;

    /// <summary>
    /// An instance of the BuildString you want the Rotor in Space to use.
    /// Useful for switching between staging (qa) and production (prod) servers.
    /// </summary>
    public Build.AppStore appStore;
    public Build.BuildTypes type;
    public string BuildString = "0";

    [System.Serializable]
    public enum BuildTypes
    {
        PROD,
        QA,
        DEV,
        MINION
    }
    [System.Serializable]
    public enum AppStore
    {
        GOOGLE_PLAY,
        KINDLE,
        IOS
    }

    public static Build Instance
    {
        get
        {
            // Null before the first Awake runs or when no Build object is in the scene.
            return _instance;
        }
    }

    void Awake()
    {
        //Only one build string can be used at a time, so if its not equal to
        //Null destory 
        if (_instance != null)
        {
            // Destroys only this component, not its GameObject. The first Build to wake stays the
            // instance.
            Object.Destroy(this);
            return;
        }

        _instance = this;
    }
}
