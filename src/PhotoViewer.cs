/*
 * Shows a horizontally swipeable gallery of photos with a header counter, a footer caption and an
 * optional related-entity button. SetData builds one child per photo, lines them up photoSpacing
 * apart and moves the draggable panel onto the starting photo, loading it and its neighbours.
 * Update watches the centered child, keeps a three-photo window around it loaded and refreshes the
 * captions. The viewer destroys itself from the close button, a deep link, or a related-entity
 * click after OnRelatedEntityClick is raised.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoViewer : ResizeEventHandler
{
    public class Data
    {
        public string albumName;
        public PhotoData[] photoData;
    }
    
    public class PhotoData
    {
        public string name;
        public string photoURL;
        public string copyright;
        public string relatedEntityURL;
        public string relatedEntityName;
    }

    public event System.Action<PhotoViewer> OnRelatedEntityClick;
    
    private Data data;
    public GameObject photoPrefab;
    public UIButton closeButton;
    public int betweenPhotoPadding;
    public UILabel headerLabel, footerLabel, footerDescripition;
    public GameObject background;
    public UICenterOnChild centerOnChild;
    public UIDraggablePanel draggablePanel;
    public GameObject headerContainer;
    public GameObject footerContainer;
    public UISprite loadingSpinner;
    public GameObject relatedEntityButton;
    public UITexture relatedEntityImage;
    public UILabel relatedEntityLabel;
    public Texture2D imageNotAvailableTexture;
    
    public int centeredIndex
    {
        get
        {
            // Falls back to 0 before SetData runs and while the centered object is not one of the
            // photos.
            if(photoGameObjects == null)
                return 0;

            var index = photoGameObjects.IndexOf(centerOnChild.centeredObject);

            if (index == -1)
                return 0;
            
            return index;
        }
    }
    
    private List<GameObject> photoGameObjects;
    private GameObject centeredObject;
    private bool showUI;
    public float photoSpacing { get { return LayoutManager.DPWidth + betweenPhotoPadding; } }
    GameObject sceneScripts;
    private BrowseModel browseModel;
    
    
    void Awake()
    {
        sceneScripts = GameObject.FindWithTag("Scene Scripts");
        browseModel = sceneScripts.GetComponent<BrowseModel>();
        // A deep link while the viewer is open closes it.
        browseModel.OnDeepLinking += OnDeepLink;
    }
    
    
    protected override void Start()
    {
        base.Start();
        
        // subscribe to events.
        UIEventListener.Get(closeButton.gameObject).onClick += HandleCloseButtonClick;    
        UIEventListener.Get(background).onClick += HandleBackgroundClick;
        UIEventListener.Get(relatedEntityButton).onClick += HandleRelatedEntityClick;

        // The related button stays hidden while no data is set; UpdateComponentsWithData shows it
        // per photo.
        if(data == null)
            relatedEntityButton.gameObject.SetActive(false);
        
        // Header and footer start hidden to match showUI being false; background taps toggle both.
        headerContainer.SetActive(false);
        footerContainer.SetActive(false);
    }

    void OnDestroy()
    {
        browseModel.OnDeepLinking -= OnDeepLink;
        
        // unsubscribe from events.
        UIEventListener.Get(closeButton.gameObject).onClick -= HandleCloseButtonClick;
        UIEventListener.Get(background).onClick -= HandleBackgroundClick;
    }
    
    void OnDeepLink()
    {
        HandleCloseButtonClick(null);
    }
    
    public void Close()
    {
        Destroy(gameObject);
    }
    
    public void SetData(Data data, int startingPhotoIndex)
    {
        this.data = data;
        
        startingPhotoIndex = Mathf.Clamp(startingPhotoIndex, 0, data.photoData.Length - 1);

        // Photos from an earlier SetData are destroyed before the new list is built.
        if(photoGameObjects != null)
        {
            for(int i = 0; i < photoGameObjects.Count; i++)
                Destroy(photoGameObjects[i]);
        }
        
        photoGameObjects = new List<GameObject>();
        
        for(int i = 0; i < data.photoData.Length; i++)
        {
            var photo = NGUITools.AddChild(centerOnChild.gameObject, photoPrefab);
            
            photoGameObjects.Add(photo);
            
            if(i == startingPhotoIndex)
                centeredObject = photo;
        }
        
        // Photos must be placed before the panel moves and Recenter runs, so centering lands on
        // the starting photo.
        PositionPhotos();

        // MoveRelative takes an offset, so the current x is subtracted from the target
        // -index*photoSpacing; e.g. spacing 660 (DPWidth 640 plus padding 20), index 3 and panel
        // at -660 give -1980 + 660 = -1320.
        var panelPos = new Vector3(startingPhotoIndex * -photoSpacing - draggablePanel.transform.localPosition.x, 0f, 0f);
        draggablePanel.MoveRelative(panelPos);
        centerOnChild.Recenter();

        // Runs after Recenter because it reads centeredIndex from centerOnChild.
        UpdateComponentsWithData();
        
        LoadPhoto(startingPhotoIndex);

        if(startingPhotoIndex-1 >= 0)
            LoadPhoto(startingPhotoIndex-1);

        if(startingPhotoIndex+1 <= data.photoData.Length-1)
            LoadPhoto(startingPhotoIndex+1);
    }

    protected override void OnUpdateDraw()
    {
        PositionPhotos();

        // A resize changes photoSpacing, so photos are placed again and the panel is moved back
        // onto the same index.
        var panelPos = new Vector3(centeredIndex * -photoSpacing - draggablePanel.transform.localPosition.x, 0f, 0f);
        draggablePanel.MoveRelative(panelPos);
    }
    
    void LoadPhoto(int index)
    {
        if(index < 0 || index > data.photoData.Length - 1)
            return;
        
        var photoGameObject = photoGameObjects[index];
        var textureWidget = photoGameObject.transform.FindChild("Texture").GetComponent<UITexture>();
        
        // The widget stays hidden until the request completes.
        textureWidget.enabled = false;

        ImageManager.instance.RequestImage(this, data.photoData[index].photoURL, (Texture2D texture) => {
            // A later SetData may have destroyed this photo while its image was on the way.
            if(photoGameObject == null)
                return;
            textureWidget.enabled = true;

            // Only the centered photo controls the spinner.
            if(photoGameObject == centeredObject)
                loadingSpinner.gameObject.SetActive(false);
                
            if(photoGameObject != null && texture != null)
            {
                textureWidget.mainTexture = texture;
                textureWidget.GetComponent<PhotoFluidScale>().MakeDirty();
            }
            else
            {
                // A failed load shows imageNotAvailableTexture at its own pixel size instead of
                // the fitted scale.
                textureWidget.mainTexture = imageNotAvailableTexture;
                textureWidget.MakePixelPerfect();
            }
            
        }, true);
    }
    
    void UnloadPhoto(int index)
    {
        if(index < 0 || index > data.photoData.Length - 1)
            return;
        
        // Clearing the texture lets the spinner check in Update see the photo as unloaded.
        var textureWidget = photoGameObjects[index].transform.FindChild("Texture").GetComponent<UITexture>();
        textureWidget.mainTexture = null;
        textureWidget.enabled = false;
    }
    
    private void HandleCloseButtonClick(GameObject closeButton)
    {
        Close();
    }

    protected override void Update()
    {
        if(centeredObject != centerOnChild.centeredObject)
        {
            int newIndex = centeredIndex;
            // Positive when the user swiped forward; prevIndex works out to the old centered
            // index.
            int moveDistanceInPictures = centeredIndex - photoGameObjects.IndexOf(centeredObject);
            int prevIndex = newIndex - moveDistanceInPictures;
            // Each move loads the photo just past the new one and unloads the one just behind the
            // old one, keeping three loaded; e.g. from 2 to 3 loads 4 and unloads 1, leaving 2, 3,
            // 4, while from 2 to 4 also loads 4 and unloads 2, leaving 3, 4, 5.
            int direction = (moveDistanceInPictures > 0 ? 1 : -1);
            
            // index between new & old
            LoadPhoto(newIndex + direction);
            UnloadPhoto(prevIndex - direction);
            
            // for mega swipes
            if(Mathf.Abs(moveDistanceInPictures) > 1)
            {
                LoadPhoto(newIndex);
                UnloadPhoto(prevIndex);
            
                if(Mathf.Abs(moveDistanceInPictures) > 2)
                {
                    LoadPhoto(newIndex - direction);
                    UnloadPhoto(prevIndex + direction);
                }
            }
            
            centeredObject = centerOnChild.centeredObject;
            // The spinner shows while the newly centered photo still has no texture.
            loadingSpinner.gameObject.SetActive(centeredObject.GetComponentInChildren<UITexture>().mainTexture == null);
            UpdateComponentsWithData();
        }
    }
    
    void UpdateComponentsWithData()
    {
        var i = centeredIndex;
        var photoData = data.photoData[i];
        footerLabel.text = photoData.name;
        footerDescripition.text = photoData.copyright;
        // The counter is 1-based, e.g. index 0 of 12 photos reads as 1, the localized Of word,
        // then 12.
        headerLabel.text = (i+1) + " " + Localization.instance.Get("Of") + " " + data.photoData.Length;
        
        if(!string.IsNullOrEmpty(photoData.relatedEntityName))
        {
            relatedEntityButton.gameObject.SetActive(true);
            relatedEntityLabel.text = photoData.relatedEntityName;
            
            // The entity image is fetched only when a URL exists and is hidden when the request
            // returns no texture.
            if(!string.IsNullOrEmpty(photoData.relatedEntityURL))
            {
                ImageManager.instance.RequestImage(this, photoData.relatedEntityURL, delegate(Texture2D texture) {
                                
                    if(texture != null)
                    {
                        relatedEntityImage.gameObject.SetActive(true);
                        relatedEntityImage.mainTexture = texture;
                    }
                    else
                    {
                        relatedEntityImage.gameObject.SetActive(false);
                    }
                        
                }, true);
            }
            else
            {
                relatedEntityImage.gameObject.SetActive(false);
            }
        }
        else
        {
            relatedEntityButton.gameObject.SetActive(false);
        }
    }

    void PositionPhotos()
    {
        if(photoGameObjects == null)
            return;

        for(var i = 0; i < photoGameObjects.Count; i++)
        {
            var photo = photoGameObjects[i];
            // Photo i sits i*photoSpacing to the right, one layout width plus padding apart.
            Vector3 pos = new Vector3(i * photoSpacing, 0f, 0f);
            photo.transform.localPosition = pos;
        }
    }

    void HandleBackgroundClick(GameObject go)
    {
        ToggleUI();
    }

    void ToggleUI()
    {
        showUI = !showUI;
        headerContainer.SetActive(showUI);
        footerContainer.SetActive(showUI);
    }

    void HandleRelatedEntityClick(GameObject go)
    {
        // With no subscriber the click does nothing and the viewer stays open.
        if(OnRelatedEntityClick != null)
        {
            OnRelatedEntityClick(this);
            Destroy(gameObject);
        }
    }
}
