/*
 * Shows a spinner sprite, a checkmark sprite or nothing, chosen by a three-way state whose setter
 * drives the object's visibility, its LoadingSpinner and its UISprite together.
 */
using UnityEngine;

public class ChangeScreenNameStatusIcon : MonoBehaviour
{
    public string loadingSpinnerSprite;
    public string checkmarkSprite;

    private State state;

    public enum State
    {
        None,
        Spinner,
        Checkmark
    }

    public State IconState { 
        get
        {
            return state;
        } 
        set 
        { 
            state = value;

            // None deactivates the whole object and leaves the sprite name as it was.
            gameObject.SetActive(state != State.None);
            GetComponent<LoadingSpinner>().enabled = (state == State.Spinner);

            switch(state)
            {
                case State.Spinner:
                    GetComponent<UISprite>().spriteName = loadingSpinnerSprite;
                    break;
                case State.Checkmark:
                    GetComponent<UISprite>().spriteName = checkmarkSprite;
                    // The checkmark is reset to no rotation, so it is drawn upright.
                    transform.rotation = Quaternion.identity;
                    break;
            }
        } 
    }
    
    // Use this for initialization
    void Start () {
    
    }

    // Update is called once per frame
    void Update () {
    
    }
}
