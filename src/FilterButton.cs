/*
 * Slides a button up and down with iTween between local y 0, shown, and hidingOffset, hidden.
 * Awake starts it hidden and inactive; Show activates it before sliding in, and Hide deactivates
 * it once the slide-out time has passed.
 */
using UnityEngine;

public class FilterButton : MonoBehaviour {

    public Transform buttonOffset;
    public float animationDuration;
    public float hidingOffset;
    public iTween.EaseType easeType;

    private void Awake() {
        Vector3 pos = buttonOffset.transform.localPosition;
        pos.y = hidingOffset;
        buttonOffset.transform.localPosition = pos;
        gameObject.SetActive(false);
    }

    public bool isVisible {
        get {
            // Rounding counts any y within 0.5 of zero as shown, so -0.3 gives true; positions
            // partway through a slide give false.
            return Mathf.Round(buttonOffset.transform.localPosition.y) == 0;
        }
    }

    public void Show() {
        // Stops a deactivation left pending by an earlier Hide.
        CancelInvoke("MakeButtonInvisible");
        gameObject.SetActive(true);
        AnimateTo(0);
    }

    public void Hide() {
        AnimateTo(hidingOffset);
        // Deactivation waits for the slide-out to finish; a Show within that window cancels it.
        Invoke("MakeButtonInvisible", animationDuration);
    }

    private void AnimateTo(float yPos) {
        // Only y is replaced, so the button keeps its x and z.
        Vector3 destination = buttonOffset.transform.localPosition;
        destination.y = yPos;
        iTween.MoveTo(buttonOffset.gameObject, 
            iTween.Hash
            (
                "position", destination,
                "time", animationDuration,
                "islocal", true,
                "easetype", easeType
            )
        );
    }

    private void MakeButtonInvisible() {
        gameObject.SetActive(false);
    }

}
