/*
 * Lays out the details screen for tablet. It shares the phone's creation and title-editing logic
 * but has its own scrollable sidebar list, a breadcrumb list and a close button. Awake wires back,
 * close and breadcrumb clicks to the base class notifications. It also seeds the sidebar list with
 * the poster element and a bottom padding transform, which ClearContents keeps while removing
 * everything else. Breadcrumb calls are forwarded to the breadcrumb list along with a per-type
 * flag for drawing the image crossed over. Clearing resets both the content and the sidebar
 * draggable panels.
 */
using UnityEngine;

public class DetailsScreenTablet : DetailsScreenBase
{
    public UISprite sidebarBackground;
    public UISprite contentBackground;
    public UISprite screenBackground;

    public Transform headerContainer;

    public LayoutList sidebarElementContainer;
    public LayoutList contentPanelContainer;

    public Transform leftHeaderElementContainer;
    public Transform rightHeaderElementContainer;

    public DoubleScroll doubleScroll;

    public UILabel headerLabel;

    public BreadcrumbList breadcrumbList;

    public LoadingSpinner loadingSpinner;

    /// <summary>
    /// This is seeded into the sidebar list in Awake and spared by ClearContents, which recognises
    /// it by its game object.
    /// </summary>
    public Transform sidebarBottomPadding;

    public EvleniaButton closeButton;

    private UIPanel panel;
    private EntityTitleEditor entityTitleEditor;

    public override string title
    {
        get { return headerLabel.text; }
        set { headerLabel.text = value; }
    }

    #region MonoBehaviour Methods

    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(backButton.gameObject).onClick +=HandleBackClick;
        UIEventListener.Get(closeButton.gameObject).onClick += HandleCloseClick;

        // Each breadcrumb click arrives with its own offset and is forwarded to OnUserBack through
        // HandleBreadcrumbClick.
        breadcrumbList.onBreadcrumbClick += HandleBreadcrumbClick;

        // Create sidebar-- this prevents z fighting with the draggable panel 
        sidebarElementContainer.AddToList(posterElement.transform);
        sidebarElementContainer.AddToList(sidebarBottomPadding);
    }

    #endregion

    #region Public Methods

    public override void SetLoading(bool isLoading)
    {
        loadingSpinner.gameObject.SetActive(isLoading);
    }

    public override void AddBreadcrumb(string imagePath, HardCodedEvleniaData.DetailsScreenType type)
    {
        // Every breadcrumb type except Channel, Lanrenia and Me is passed as crossed over.
        bool crossImageOverAsCompleted = (type != HardCodedEvleniaData.DetailsScreenType.Channel &&
                                          type != HardCodedEvleniaData.DetailsScreenType.Lanrenia &&
                                          type != HardCodedEvleniaData.DetailsScreenType.Me);

        breadcrumbList.AddBreadcrumb(imagePath, type, crossImageOverAsCompleted);
    }

    public override void RemoveBreadcrumbs(int numToRemove)
    {
        breadcrumbList.RemoveBreadcrumbs(numToRemove);
    }

    public override void ClearBreadcrumbs()
    {
        breadcrumbList.ClearBreadcrumbs();
    }

    public override void SetTitleEditMode(bool isEditMode)
    {
        // Same lazy creation as on phone. A call with false before any with true has no editor
        // to leave.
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
    /// Works as on phone: the instance becomes a double scroll section, then is appended when
    /// position is -1 or inserted at that index otherwise.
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

    /// <summary>
    /// Elements are added with no index to a list that already holds the poster and bottom padding
    /// entries from Awake.
    /// </summary>
    public override T CreateSidebarElement<T>(GameObject prefab)
    {
        Transform sidebarElement = sidebarElementContainer.Create<Transform>(prefab);
        sidebarElementContainer.AddToList(sidebarElement.transform);

        return sidebarElement.GetComponent<T>();
    }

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
    /// Unlike on phone, every content panel is removed here, because on tablet the sidebar lives in
    /// its own list rather than as the first content entry.
    /// </summary>
    public override void ClearContents()
    {
        posterElement.ResetPoster();

        for (int i = rightHeaderElementContainer.childCount - 1; i >= 0; i--)
            Destroy(rightHeaderElementContainer.GetChild(i).gameObject);
        for (int i = leftHeaderElementContainer.childCount - 1; i >= 0; i--)
            Destroy(leftHeaderElementContainer.GetChild(i).gameObject);
        
        // Destroy sidebar elements, but not the last element (it holds the sidebar background)
        // or the sidebar poster element.
        for (int i = sidebarElementContainer.childCount - 1; i >= 0; i--)
        {
            Transform child = sidebarElementContainer.GetChildAt(i);

            // The check compares game objects, so the two seeded entries stay in the list however
            // many elements were added around them.
            if (child.gameObject != posterElement.gameObject && child.gameObject != sidebarBottomPadding.gameObject)
            {
                sidebarElementContainer.RemoveFromList(child);
                Destroy(child.gameObject);
            }
        }

        // Destroy content panel elements
        for (int i = contentPanelContainer.childCount - 1; i >= 0; i--)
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

        // On tablet the sidebar list has its own draggable panel, so it gets the same reset and
        // 0.01 nudge as the content list.
        draggablePanel = sidebarElementContainer.GetComponent<UIDraggablePanel>();
        draggablePanel.ResetPosition();
        draggablePanel.MoveRelative(newPosition);

        // Clearing the field lets a later SetTitleEditMode(true) create a new editor.
        if (entityTitleEditor != null)
        {
            Destroy(entityTitleEditor.gameObject);
            entityTitleEditor = null;
        }
    }

    #endregion

    #region Helpers

    private void SetPanelAlpha(float alpha)
    {
        panel.alpha = alpha;
    }

    #endregion

    #region Events

    private void HandleBackClick(GameObject go)
    {
        NotifyUserBack(1);
    }

    private void HandleCloseClick(GameObject go)
    {
        NotifyUserClose();
    }

    /// <summary>
    /// offsetFromFront comes from the breadcrumb list and is forwarded unchanged, unlike the back
    /// button's fixed 1.
    /// </summary>
    private void HandleBreadcrumbClick(int offsetFromFront)
    {
        NotifyUserBack(offsetFromFront);
    }

    private void HandleTitleInputChanged(string titleString)
    {
        NotifyUserTitleChanged(titleString);
    }

    #endregion
}
