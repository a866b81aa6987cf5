/*
 * Sets up a rotor that builds its slides in Awake and otherwise keeps the base behavior; its drag
 * handlers and Update override add nothing.
 */
using UnityEngine;

public class NoContentRotor : RotorBase
{
    protected override void Awake()
    {
        base.OnBeginDrag += HandleBeginDrag;
        base.OnEndDrag += HandleEndDrag;

        base.Awake();
        StartCoroutine("CreateSlides");
    }

    private void OnDestroy()
    {
        base.OnBeginDrag -= HandleBeginDrag;
        base.OnEndDrag -= HandleEndDrag;
    }
    
    protected override void Update()
    {
        base.Update();
    }

    private void HandleBeginDrag(RotorBase rotor)
    {
    }

    private void HandleEndDrag(RotorBase rotor)
    {
    }
}
