/*
 * Keeps a single TextureFactory. A missing instance is created on demand on the object tagged
 * Global Scripts.
 */
using UnityEngine;

public class TextureFactory : MonoBehaviour
{
    private ImageManager imageManager;
    
    private static TextureFactory _instance;
    public static TextureFactory Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject go = GameObject.FindGameObjectWithTag("Global Scripts");
                // Unity runs Awake inside AddComponent here, which sets _instance before it is
                // returned.
                go.AddComponent<TextureFactory>(); 
            }
            
            return _instance;
        }
    }

    void Awake()
    {
        // A second instance destroys its whole game object, not just the component.
        if(_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        _instance = this;
    }

    public delegate void TextureReadyDel (Texture2D texture);
}
