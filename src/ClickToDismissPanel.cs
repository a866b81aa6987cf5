/*
 * Closes a panel when the user clicks outside it, by sending dismissFunction with the argument
 * false to eventReceiver.
 */
using UnityEngine;

public class ClickToDismissPanel : MonoBehaviour
{
    public GameObject eventReceiver;
    public string dismissFunction;
    public float delay;
    public bool dismissOnUp;
    private float timeEnabled;
    private ModalDialogController modalDialogController;

    void Awake () {
        modalDialogController =  GameObject.FindWithTag("Scene Scripts").GetComponent<ModalDialogController>();
    }

    void OnEnable()
    {
        timeEnabled = Time.time;
    }

    void Update()
    {
        // dismissOnUp picks between mouse release and mouse press as the trigger.
        bool mouseInput = (dismissOnUp && Input.GetMouseButtonUp(0)) || (!dismissOnUp && Input.GetMouseButtonDown(0));
        
        // Clicks are ignored until delay seconds have passed since the panel was enabled, and
        // while a modal dialog is showing.
        if(mouseInput && Time.time - timeEnabled > delay && !modalDialogController.isDialogVisible)
        {
            Vector3 mousePos = Input.mousePosition;
    
            var cam = NGUITools.FindCameraForLayer(gameObject.layer);
            // Converts the pixel position to a 0..1 viewport position, then to world space through
            // the camera of this object's layer.
            mousePos.x = Mathf.Clamp01(mousePos.x / Screen.width);
            mousePos.y = Mathf.Clamp01(mousePos.y / Screen.height);
            mousePos = cam.ViewportToWorldPoint(mousePos);
            
            var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
    
            // Moving the point onto the bounds' depth turns the containment test into a
            // two-dimensional one.
            mousePos.z = bounds.center.z;
            
            if(!bounds.Contains(mousePos))
            {
                eventReceiver.SendMessage(dismissFunction, false);
            }
        }
    }
}
