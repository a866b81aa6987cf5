/*
 * Lays out the details screen for phone. Panels, sidebar elements and header elements built from
 * prefabs are placed under containers set in the inspector, and each content panel is also
 * registered as a double scroll section. Awake puts the sidebar panel itself into the content list
 * as its first entry, so the sidebar scrolls with the content, and ClearContents keeps it there.
 * The screen fades in over 0.45 seconds each time it is enabled and drops back to 0.01 alpha when
 * disabled. Breadcrumb calls do nothing, and the back button always reports an offset of 1.
 */
using UnityEngine;

public class DetailsScreenPhone : DetailsScreenBase
{
    public UISprite sidebarBackground;
    public UISprite contentBackground;
    public UISprite screenBackground;

    public Transform headerContainer;
    public Transform sidebarPanel;

    public LayoutList sidebarElementContainer;
    public LayoutList contentPanelContainer;

    public Transform leftHeaderElementContainer;
    public Transform rightHeaderElementContainer;

    public DoubleScroll doubleScroll;

    public UILabel headerLabel;

    public GameObject loadingSpinner;

    private UIPanel panel;
    private EntityTitleEditor entityTitleEditor;
    private int numBreadcrumbs = 0;

    public override string title
    {
        get { return headerLabel.text; }
        set { headerLabel.text = value; }
    }

    #region MonoBehaviour Methods

    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(backButton.gameObject).onClick += HandleBackClick;
        // This is added before any content panel, so it holds index 0 of contentPanelContainer.
        // ClearContents relies on that by stopping its loop at index 1.
        contentPanelContainer.AddToList(sidebarPanel);
    }

    protected override void Start()
    {
        base.Start();
        panel = transform.GetComponent<UIPanel>();
        panel.alpha = 0.01f;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The tween runs only while the application is playing. On each update iTween calls
        // SetPanelAlpha on this object by name, passing values from 0.01 to 1.0, so renaming that
        // method breaks the fade.
        if (Application.isPlaying)
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.01f, "to", 1.0f, "onupdate", "SetPanelAlpha",
                                                     "onupdatetarget", gameObject,
                                                     "time", 0.45f));
    }

    private void OnDisable()
    {
        // panel stays null until Start has run, so a disable before then skips the alpha reset.
        // Stopping the tween keeps a running fade from overwriting the reset value.
        if (panel)
            panel.alpha = 0.01f;

        if (Application.isPlaying)
            iTween.Stop(gameObject);
    }

    #endregion

    #region Public Methods

    public override void SetLoading(bool isLoading)
    {
        loadingSpinner.SetActive(isLoading);
    }

    public override void AddBreadcrumb(string imagePath, HardCodedEvleniaData.DetailsScreenType type)
    {
        // NOP-- phone doesn't implement breadcrumbs
    }

    public override void RemoveBreadcrumbs(int numToRemove)
    {
        // NOP-- phone doesn't implement breadcrumbs
    }

    public override void ClearBreadcrumbs()
    {
        // NOP-- phone doesn't implement breadcrumbs
    }

    public override void SetTitleEditMode(bool isEditMode)
    {
        // The editor is built on the first request for edit mode and reused afterwards. A call
        // with false before any with true since the last ClearContents has no editor to leave.
        if (isEditMode && entityTitleEditor == null)
        {
            entityTitleEditor = headerContainer.Create<EntityTitleEditor>(Prefabtory.instance.entityDetail.entityTitleEditor);
            entityTitleEditor.onTitleInputChange += HandleTitleInputChanged;
            entityTitleEditor.originalTitleField = headerLabel;
        }

        if (entityTitleEditor != null)
            entityTitleEditor.SetEditMode(isEditMode);
    }

    /// <summary>
    /// The new instance becomes a double scroll section before it is placed in the list. T is
    /// looked up on the instance's root, so null comes back if that root lacks it.
    /// </summary>
    public override T CreateContentPanel<T>(GameObject prefab, int position = -1)
    {
        Transform panelTransform = contentPanelContainer.Create<Transform>(prefab);

        doubleScroll.AddSection(panelTransform.GetComponent<DoubleScrollChildPanel>());
        if (position == -1)
            contentPanelContainer.AddToList(panelTransform);
        else
            contentPanelContainer.AddToList(panelTransform, position);

        return panelTransform.GetComponent<T>();
    }

    public override T CreateSidebarElement<T>(GameObject prefab)
    {
        Transform sidebarElement = sidebarElementContainer.Create<Transform>(prefab);
        sidebarElementContainer.AddToList(sidebarElement.transform);

        return sidebarElement.GetComponent<T>();
    }

    /// <summary>
    /// Header elements are only parented under their container; unlike sidebar elements, they are
    /// not registered with a LayoutList.
    /// </summary>
    public override T CreateLeftHeaderElement<T>(GameObject prefab)
    {
        Transform leftHeaderElement = leftHeaderElementContainer.Create<Transform>(prefab);
        return leftHeaderElement.GetComponent<T>();
    }

    public override T CreateRightHeaderElement<T>(GameObject prefab)
    {
        Transform rightHeaderElement = rightHeaderElementContainer.Create<Transform>(prefab);
        return rightHeaderElement.GetComponent<T>();
    }

    /// <summary>
    /// Undoes what the Create methods and SetTitleEditMode built. Header children are destroyed,
    /// list entries are removed from their LayoutList before being destroyed, double scroll
    /// sections are dropped and the scroll position is reset. Each loop walks backwards from the
    /// last child, so removing an entry cannot shift an index still to be visited.
    /// </summary>
    public override void ClearContents()
    {
        posterElement.ResetPoster();

        for (int i = rightHeaderElementContainer.childCount - 1; i >= 0; i--)
            Destroy(rightHeaderElementContainer.GetChild(i).gameObject);
        for (int i = leftHeaderElementContainer.childCount - 1; i >= 0; i--)
            Destroy(leftHeaderElementContainer.GetChild(i).gameObject);

        for (int i = sidebarElementContainer.childCount - 1; i >= 0; i--)
        {
            Transform child = sidebarElementContainer.GetChildAt(i);

            sidebarElementContainer.RemoveFromList(child);
            Destroy(child.gameObject);
        }

        for (int i = contentPanelContainer.childCount - 1; i >= 1; i--) // Keep the first element (the sidebar panel)
        {
            Transform child = contentPanelContainer.GetChildAt(i);

            contentPanelContainer.RemoveFromList(child);
            Destroy(child.gameObject);
        }
        doubleScroll.RemoveAllSections();

        // Reset draggable panels
        Vector3 newPosition = new Vector3(0f, 0.01f, 0f); // Move slightly to make sure collider is hit
        UIDraggablePanel draggablePanel = contentPanelContainer.GetComponent<UIDraggablePanel>();
        draggablePanel.ResetPosition();
        draggablePanel.MoveRelative(newPosition);

        // Clearing the field lets the next SetTitleEditMode(true) build a fresh editor instead of
        // reusing a destroyed one.
        if (entityTitleEditor != null)
        {
            Destroy(entityTitleEditor.gameObject);
            entityTitleEditor = null;
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Target of the OnEnable tween's onupdate callback, which finds it by name.
    /// </summary>
    private void SetPanelAlpha(float alpha)
    {
        panel.alpha = alpha;
    }

    #endregion

    #region Events

    private void HandleBackClick(GameObject go)
    {
        // With no breadcrumbs on phone, the back button always reports an offset of 1.
        NotifyUserBack(1);
    }

    private void HandleTitleInputChanged(string titleString)
    {
        NotifyUserTitleChanged(titleString);
    }

    #endregion
}
