using UnityEngine;

public class LoadingSpinner : MonoBehaviour
{
    public Transform loadingReel;
    public float rotationSpeed;
    
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        // Speed is in degrees per second, scaled by frame time so it is frame-rate independent.
        loadingReel.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
    }
}
