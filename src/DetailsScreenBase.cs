/*
 * Defines the shared surface of a details screen. It has virtual hooks for the loading state,
 * clearing content, title editing, breadcrumbs and building content panels, sidebar elements and
 * header elements from prefabs. Here each hook does nothing or returns null until a subclass
 * overrides it. User actions leave the screen only through three events, raised by the protected
 * Notify helpers. Start and Update just forward to the resize-handling base.
 */
using System;
using UnityEngine;

public class DetailsScreenBase : ResizeEventHandler
{
    public PosterElement posterElement;
    public EvleniaButton backButton;

    public event Action OnUserClose;
    public event Action<int> OnUserBack;
    public event Action<string> OnUserChangedTitle;

    public virtual string title { get; set; }

    #region MonoBehaviour Methods

    protected virtual void Awake() { }

    protected override void Start()
    {
        base.Start();
    }

    protected virtual void OnDestroy() { }

    protected override void Update()
    {
        base.Update();
    }

    #endregion

    #region Public Methods

    public virtual void SetLoading(bool isLoading) { }

    public virtual void ClearContents() { }

    public virtual void SetTitleEditMode(bool isEditMode) { }

    /// <summary>
    /// Callers must expect null from this base version. In the phone and tablet overrides, a
    /// position of -1 appends the panel and any other value is used as an index.
    /// </summary>
    public virtual T CreateContentPanel<T>(GameObject prefab, int position = -1) where T : UnityEngine.Component { return null; }

    public virtual T CreateSidebarElement<T>(GameObject prefab) where T : UnityEngine.Component{ return null; }

    public virtual T CreateLeftHeaderElement<T>(GameObject prefab) where T : UnityEngine.Component{ return null; }

    public virtual T CreateRightHeaderElement<T>(GameObject prefab) where T : UnityEngine.Component{ return null; }

    public virtual void AddBreadcrumb(string imagePath, HardCodedEvleniaData.DetailsScreenType type) { }

    public virtual void RemoveBreadcrumbs(int numToRemove) { }

    public virtual void ClearBreadcrumbs() { }

    #endregion

    #region Helpers

    protected void NotifyUserClose()
    {
        if (OnUserClose != null)
            OnUserClose();
    }

    /// <summary>
    /// Forwards offsetFromFront unchanged. Both back buttons pass 1, while the tablet breadcrumb
    /// list supplies its own value.
    /// </summary>
    protected void NotifyUserBack(int offsetFromFront)
    {
        if (OnUserBack != null)
            OnUserBack(offsetFromFront);
    }

    protected void NotifyUserTitleChanged(string title)
    {
        if (OnUserChangedTitle != null)
            OnUserChangedTitle(title);
    }

    #endregion
}
