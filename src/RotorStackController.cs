using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

// Manager for scenes using rotors. Handles instantiating rotors and filling rotors with data.
public class RotorStackController : MonoBehaviour
{
	public BrowseModel browseModel;
	public GameObject rotorStack;
	
	// Rotor that displays the preset choices at chosen at the top.
	// Can be swapped out for an object-based rotor.
	public MarqueeRotor marqueeRotor;
	
	// Rotor that is created along the second row. Their purpose is to display entities.
	// This instance is deactivated in the scene and is used as a hidden prefab
	// to instantiate all other Film Rotors under the first row rotors.
	public FilmRotor filmRotorPrefab;
	// Rotor that is created along the second row if the genre preset is chosen.
	public MarqueeRotor genreRotorPrefab;
	[NonSerialized]
	public MarqueeRotor genreRotor;
	// Rotor that is created along the second row if the friend preset is chosen.
	public MarqueeRotor friendRotorPrefab;
	[NonSerialized]
	public MarqueeRotor friendRotor;
	
	// Rotor that is created along the second row if any other "object" preset is chosen.
	// This is only created if its preset appears to return object data.
	public MarqueeRotor ticketRotorPrefab;
	[NonSerialized]
	public MarqueeRotor ticketRotor;
	
	// Amount of Film Rotors that will be created after a preset is chosen.
	// This should match the constant the middleware uses for each preset.
	public int numFilmRotorsToPreallocate;
	// Minimum gap in world units separating Film Rotors in portrait orientation.
	// Use the scene view to identify a value that is comfortably far apart.
	// In landscape orientation, the value is doubled on the x axis.
	public float filmRotorYGap;
	// Minimum gap in world units separating the Marquee Rotor with the Film Rotors in portrait orientation.
	// Use the scene view to identify a value that is comfortably far apart.
	// In landscape orientation, the value is doubled on the x axis.
	public float marqueeRotorToFilmRotorGap;
	// Vertical distance in world units between consecutive Film Rotors.
	public float gapBetweenFilmRotors;
	public RotorCameraManager cameraManager;
	
	// Invisible Collider mesh around the rotors used to block clicks in the outer-space around the rotors.
	public CapsuleCollider rotorStackCollider;
	public RotorHudController rotorHudController;
	public ScreenController screenController;
	
	// Prefab instantiated for film-rotor slides of non-object entities.
	public SimpleEntitySlide simpleEntitySlidePrefab;
	// Prefab instantiated for film-rotor slides of object-based entities like awards.
	public AwardEntitySlide awardEntitySlidePrefab;
	
	ServiceFilterModel serviceFilterModel;
	FilmRotor[] entityRotors;
	
	int searchMarqueeDataIndex;
	
	bool isPortrait;
	
	int numRotorsToShow; // How many rotors should exist at the current time.
	int numRotorsShown; // How many rotors exist at the current time.
	int numEntityRotorsCreated; // Tally of entity rotors successfully created after a preset and a filter are chosen.
	
	MiddlewareStatusModel middlewareStatusModel;

	/// <summary>
	/// Walks from the last slot upward and returns the lower edge of the lowest active film rotor.
	/// When there is none, it falls back to the lower edge of the rotor above the film rotors.
	/// </summary>
	public float RotorStackBottomY
	{
		get
		{
			// Search rotors by decreasing index to determine the bottom-most rotor.
			if( entityRotors != null )
			{
				for( int i = numFilmRotorsToPreallocate-1; i >= 0; i-- )
				{
					if( entityRotors[i] != null && entityRotors[i].gameObject.activeInHierarchy )
					{
						return entityRotors[i].transform.position.y - entityRotors[i].SlideHeight / 2;
					}
				}
			}

			// Return the position of the top rotor if no rotors were found.
			MarqueeRotor topRotor = RotorAboveFilmRotors;
			return topRotor.transform.position.y - topRotor.SlideHeight / 2;
		}
	}

	public float RotorStackTopY { get; private set; }

	// The rotor that is above the preallocated film rotors.
	// Film rotors should be positioned below it.
	public MarqueeRotor RotorAboveFilmRotors
	{
		get
		{
			// The ticket/generic rotor and the normal marquee rotor are mutually exclusive.
			// They should never be visible at the same time.
			MarqueeRotor res = marqueeRotor;
			if( ticketRotor != null && ticketRotor.gameObject.activeSelf )
			{
				res = ticketRotor;
			}
			else if( genreRotor != null && genreRotor.gameObject.activeSelf )
			{
				res = genreRotor;
			}
			else if( friendRotor != null && friendRotor.gameObject.activeSelf )
			{
				res = friendRotor;
			}
			return res;
		}
	}

	/// <summary>
	/// On regaining focus, middleware status and presets are refreshed and storage is re-run. On
	/// Android, any deep link is re-read.
	/// </summary>
	void OnApplicationFocus( bool focus )
	{
		if ( focus )
		{
			if( middlewareStatusModel != null )
			{
				middlewareStatusModel.RefreshMiddleStatus();
			}
			if( browseModel != null )
			{
				browseModel.RequestPresets( false );
			}
			EvleniaApiPersistentStorageManager.instance.run( Application.persistentDataPath + "/" );
			
			if ( Application.platform == RuntimePlatform.Android )
			{
				EvleniaPrefs.instance.deepLinking = getDeepLinkUri(); //extract the deep link uri from FB IFFy brige's preference. if not a deep link, it returns null.
			}
		}
	}

	/// <summary>
	/// Returns null when no "-dl.xml" preference file exists. The first match is turned into a path
	/// by removing the directory and suffix and mapping dots to slashes, then the file is deleted
	/// so the link is consumed once.
	/// </summary>
	private string getDeepLinkUri()
	{
		string deepLinkURI = null;
		string path = "/data/data/com.vellero.evlenia/shared_prefs/";
        string[] files = Directory.GetFiles(path);
		foreach(string file in files)
		{
			EvleniaLogger.instance.Log(file);
			if( file.ToLower().Contains("-dl.xml") ){
				deepLinkURI = file.Replace( path, String.Empty);
				deepLinkURI = deepLinkURI.Replace("-dl.xml", String.Empty);
				deepLinkURI = deepLinkURI.Replace(".", "/"); 
				EvleniaLogger.instance.Log("deep-linking uri: "+deepLinkURI);
				EvleniaLogger.instance.Log("Extracted from: "+file);
				File.Delete(file);
				break;
			}
		}
		return deepLinkURI;
	}

	/// <summary>
	/// The array size is fixed here. Any group index at or beyond numFilmRotorsToPreallocate cannot
	/// be stored.
	/// </summary>
	void Awake()
	{
		entityRotors = new FilmRotor[numFilmRotorsToPreallocate];

		rotorStack.gameObject.SetActive( true );
		
		RotorStackTopY = marqueeRotor.transform.position.y + marqueeRotor.SlideHeight/2;
		
		serviceFilterModel = GameObject.FindWithTag( "Global Scripts" ).GetComponent<ServiceFilterModel>();
		middlewareStatusModel = GameObject.FindWithTag( "Global Scripts" ).GetComponent<MiddlewareStatusModel>();
		
		isPortrait = Screen.width < Screen.height;
		
		// Subscribe to events broadcasted by BrowseModel.
		browseModel.OnPresetRequestComplete += HandlePresetRequestComplete;
		browseModel.OnPresetRequestFail += HandlePresetRequestFail;
		browseModel.OnGroupRequestComplete += HandleGroupRequestComplete;
		browseModel.OnGroupRequestFail += HandleGroupRequestFail;
		browseModel.OnEntitiesRequestComplete += HandleEntitiesRequestComplete;
		browseModel.OnEntitiesRequestFail += HandleEntitiesRequestFail;
		browseModel.OnSelectedPresetChanged += HandleSelectedPresetChanged;
		browseModel.OnSelectedFilterChanged += HandleSelectedFilterChanged;
		browseModel.OnSearchRequestBegin += HandleSearchBegin;
		browseModel.OnSearchRequestComplete += HandleSearchComplete;
		serviceFilterModel.OnVisibleMediaTypeChange += HandleVisibleMediaTypeChange;
		serviceFilterModel.OnVisibleServiceTypeChange += HandleVisibleServiceTypeChange;
	}
	
	void Start()
	{
		browseModel.RequestPresets( false );
	}
	
	void OnDestroy()
	{
		browseModel.OnPresetRequestComplete -= HandlePresetRequestComplete;
		browseModel.OnGroupRequestComplete -= HandleGroupRequestComplete;
		browseModel.OnEntitiesRequestComplete -= HandleEntitiesRequestComplete;
		browseModel.OnSelectedPresetChanged -= HandleSelectedPresetChanged;
		browseModel.OnSelectedFilterChanged -= HandleSelectedFilterChanged;
		browseModel.OnSearchRequestBegin -= HandleSearchBegin;
		browseModel.OnSearchRequestComplete -= HandleSearchComplete;
		marqueeRotor.OnSnapToFacingSlide -= HandleChangeMarqueeFacingSlide;
		if( genreRotor != null )
			genreRotor.OnSnapToFacingSlide -= HandleChangeFilterFacingSlide;
		if( friendRotor != null )
			friendRotor.OnSnapToFacingSlide -= HandleChangeFilterFacingSlide;
		if( ticketRotor )
			ticketRotor.OnSnapToFacingSlide -= HandleChangeFilterFacingSlide;
		
		serviceFilterModel.OnVisibleMediaTypeChange -= HandleVisibleMediaTypeChange;
		serviceFilterModel.OnVisibleServiceTypeChange -= HandleVisibleServiceTypeChange;
	}

	/// <summary>
	/// Orientation is compared every frame. On a flip, rotors below the first are re-spaced by one
	/// slide height plus filmRotorYGap, measured down from the first rotor. isPortrait is updated
	/// only when entity rotors exist and the stack is active, so a flip seen while hidden is
	/// applied once rotors appear.
	/// </summary>
	void Update()
	{
		bool orientation = Screen.width < Screen.height;
		if( orientation != isPortrait )
		{
			if( rotorStack.gameObject.activeInHierarchy && numEntityRotorsCreated > 0 )
			{
				float firstY = entityRotors[0].transform.position.y;
				float filmRotorGap = entityRotors[0].SlideHeight + filmRotorYGap;
				for( int i = 1; i < numEntityRotorsCreated; i++ )
				{
					Vector3 pos = entityRotors[i].transform.position;
					pos.y = firstY - i * filmRotorGap;
					entityRotors[i].transform.position = pos;
				}
				
				isPortrait = orientation;
			}
		}
		
		// Only rotors that finished building slides are counted here, so pagination is checked
		// just for those near the camera, using each rotor's facing data index.
		for( int i = 0; i < numEntityRotorsCreated; i++ )
		{
			if( entityRotors[i].IsNearCameraSpace )
			{
				browseModel.CheckDataPagination( browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex, i, entityRotors[ i ].SelectedDataIndex, entityRotors[ i ].slideCount );
			}
		}
		
		List<String> listImagesToCache = EvleniaApiPersistentStorageManager.instance.Dequeue();
		if( listImagesToCache != null ){
			ImageManager.instance.RefreshImageCache();
		}
		
		UpdateRotorShowingQueue();
	}
	
	/// <summary>
	/// Each frame shows at most one rotor, in index order. A rotor waits while the rotor above it
	/// is still building slides, so rotors fill top to bottom.
	/// </summary>
	void UpdateRotorShowingQueue()
	{
		// Updater that shows one rotor at a time in a queue.
		// This can be used to make rotors pop into existence in an animatible fashion.
		if( numRotorsToShow > numRotorsShown )
		{
			int rotorIndex = numRotorsShown;
			
			// Exceptional case:
			// Always wait for a rotor above if it is building slides.
			// This requirement ensures higher rotors load less-complicated slides first,
			// and requires the lowest rotor to create its slides last.
			if( rotorIndex > 0 && entityRotors[rotorIndex-1] != null )
			{
				if( entityRotors[rotorIndex-1].BuildingRotorSlides )
				{
					return;
				}
			}

			//If this rotor doesn't exist, create it now.
			if( entityRotors[rotorIndex] == null )
			{
				SimpleEntitySlide entitySlidePrefab = DetermineEntitySlidePrefab();
				CreateEntityRotor( entitySlidePrefab );
			}
			
			// Determine the Y position of the top rotor.
			// Each film rotor will be positioned in reference to this top rotor position.
			MarqueeRotor topRotor = RotorAboveFilmRotors;
			// The plain marquee rotor gets an extra 0.2 units of clearance, which the filter
			// rotors do not get.
			float top = topRotor.transform.position.y - topRotor.SlideHeight / 2 - marqueeRotorToFilmRotorGap;
			if( topRotor == marqueeRotor )
				top -= 0.2f;
			// The MoveFrom start point is offset by the camera's bottom Y, so rotors slide in from
			// the camera's edge rather than from a fixed place.
			float startHeight = top + cameraManager.CurrentCameraBottomY;

			RotorData.PresetGroupsData groupData = browseModel.GetGroupData(browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex);
			
			entityRotors[rotorIndex].gameObject.SetActive( true );
			entityRotors[rotorIndex].transform.position = new Vector3( 0, top - (rotorIndex * gapBetweenFilmRotors), 0 );
			//Determine whether this film rotor is visible. If not, wait till it is visible to request entities in the group.
			entityRotors[rotorIndex].UpdateIsNearCameraSpace( false ); //Do not surf during this check, because pagination checking needs to occur first.
			if( entityRotors[rotorIndex].IsNearCameraSpace )
				RequestEntitiesInGroup( rotorIndex, groupData.groups[ rotorIndex ].count, entityRotors[ rotorIndex ].slideCount );
			else
				entityRotors[rotorIndex].OnIsNearCameraSpaceChanged += HandleRotorNearCameraSpaceChanged;
			

			Vector3 startPos = entityRotors[rotorIndex].transform.position;
			startPos.y += startHeight;
			startPos.z = Camera.main.transform.position.z;
			iTween.MoveFrom( entityRotors[rotorIndex].gameObject, iTween.Hash(
				"position", startPos,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutExpo ) );
			
			// Counted as soon as positioning starts, not when slides finish.
			// numEntityRotorsCreated tracks completion separately.
			numRotorsShown++;
			
			Hashtable data = new Hashtable();
			data.Add( "rotor", entityRotors[rotorIndex] );
			data.Add( "index", rotorIndex );
			// Listeners receive the rotor and its index, for example for DetailsScreen
			// bookkeeping.
			SendMessage( "IntentCreateRotor", data );
		}
	}
	
	// Intent to stop updating rotors.
	void IntentShowDetailsScreen()
	{
		rotorStack.gameObject.SetActive( false );
	}
	
	// Intent to update rotors again.
	void IntentHideDetailsScreen()
	{
		rotorStack.gameObject.SetActive( true );
	}
	
	// Intent to update static rotors.
	void IntentRequestSearch( string searchTerm )
	{
		browseModel.RequestSearch( searchTerm );
	}
	
	// Intent to navigate to the search preset.
	// Intention only occurs if search succeeds.
	void IntentNavigateToSearchPreset()
	{
		marqueeRotor.SnapToSlideIndex( marqueeRotor.GetSlideIndex( browseModel.searchPresetIndex ), RotorBase.RotationDirection.Nearest, marqueeRotor.snapToCenterSpeed );
	}
	
	// Intent to update static rotors.
	void IntentRefreshRotors()
	{
		RefreshCurrentRotor();
	}
	
	// Intent to update visibility of all slides based on the distance they are from the camera.
	void IntentUpdateFilmSlideLabelsVisibility()
	{
		UpdateEntitySlideLabelsVisibility();
	}
	
	void IntentEnableCarouselRotation( bool doRotate )
	{
		EnableCarouselRotation( doRotate );
	}
	
	/// <summary>
	/// A pending retry is cancelled before the marquee is rebuilt. The marquee slides come from the
	/// first preset data block only, and null names become empty strings.
	/// </summary>
	void HandlePresetRequestComplete()
	{
		if( IsInvoking( "RetryPresetRequest" ) )
		{
			CancelInvoke( "RetryPresetRequest" );
		}
		
		List<System.Object> data = new List<System.Object>();
		for( int i = 0; i < browseModel.presets.data[ 0 ].items.Length; i++ )
		{
			string name = browseModel.presets.data[ 0 ].items[ i ].name;
			if( name == null ) name = string.Empty;
			MarqueeSlideData mData = new MarqueeSlideData();
			mData.name = name;
			data.Add( mData );
		}
		
		// The handler is added every time presets complete, including on every focus refresh.
		// Repeated completions therefore stack extra subscriptions.
		marqueeRotor.OnSnapToFacingSlide += HandleChangeMarqueeFacingSlide;
		marqueeRotor.SetSlideDataSet<MarqueeSlideData>( data, browseModel.selectedPresetIndex, true );
		// The marquee contents are applied first, then preset-dependent rotors and groups are
		// rebuilt for the currently selected preset.
		HandleSelectedPresetChanged();
	}
	
	void HandlePresetRequestFail( EvleniaErrorCodes error )
	{
		// Retries every 3 seconds for as long as the request keeps failing.
		Invoke( "RetryPresetRequest", 3 );
	}
	
	void HandleGroupRequestComplete( int presetIndex, int filterIndex )
	{		
		// Stale responses for a preset or filter that is no longer selected are dropped.
		if( presetIndex != browseModel.selectedPresetIndex || filterIndex != browseModel.selectedFilterItemIndex )
			return;
		ShowFilmRotors();
		/* FB Deep Linking Support*/
		if ( Application.platform == RuntimePlatform.Android )
		{
			EvleniaPrefs.instance.deepLinking = getDeepLinkUri(); //extract the deep link uri from FB IFFy brige's preference. if not a deep link, it returns null.
		}
	}
	
	void HandleGroupRequestFail( EvleniaErrorCodes error, int presetIndex, int filterIndex )
	{
		// Do nothing. User already has current data, and complaining would hurt user experience.
	}
	
	void ShowFilmRotors()
	{
		// More abstract version of ShowRotor(), tailored to take involuntary data pagination (which might trigger this method due to action of the calling of HandleGroupRequestComplete() method).
		RotorData.PresetGroupsData groupData = browseModel.GetGroupData(browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex);
		// Empty or missing group data leaves numRotorsToShow unchanged. After ClearEntityRotors
		// that value is 0, so no rotors appear.
		if ( groupData != null && groupData.groups != null && groupData.groups.Length > 0 )
		{
			numRotorsToShow = groupData.groups.Length;
		}
	}
	
	/// <summary>
	/// The entity count asked for is the smaller of the group's item count and the rotor's slide
	/// count. For example, 3 items with 10 slides requests 3.
	/// </summary>
	void RequestEntitiesInGroup( int rotorIndex, int groupDataCount, int filmStripCount )
	{
		if( groupDataCount < filmStripCount )
		{
			browseModel.RequestEntitiesInGroup( browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex, rotorIndex, groupDataCount, 0, false );
		}
		else
		{
			browseModel.RequestEntitiesInGroup( browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex, rotorIndex, filmStripCount, 0, false );
		}
	}
	
	/// <summary>
	/// Results are ignored if the preset or filter changed, or if that group's rotor was destroyed
	/// since the request.
	/// </summary>
	void HandleEntitiesRequestComplete( int presetIndex, int filterIndex, int groupIndex )
	{		
		if( presetIndex != browseModel.selectedPresetIndex || filterIndex != browseModel.selectedFilterItemIndex )
			return;

		FilmRotor rotor = entityRotors[ groupIndex ];
		if( rotor == null )
			return;
		
		RotorData.EntityDataRoot entityData = browseModel.GetEntityData( presetIndex, filterIndex, groupIndex );
		
		// Null entities keep their position as null slides, so data indices stay aligned with the
		// server order.
		List<System.Object> data = new List<System.Object>();
		int maxI = entityData.data.Length;
		for( int i = 0; i < maxI; i++ )
		{
			if( entityData.data[ i ] != null )
			{
				EntitySlideViewData filmSlideViewData = new EntitySlideViewData();

				filmSlideViewData.id = EvleniaDataUtils.GetEntityUri( entityData.data[ i ] );
				filmSlideViewData.name = entityData.data[ i ].name;
				filmSlideViewData.userId = entityData.data[ i ].users_uri;
               filmSlideViewData.poster = entityData.data[ i ].image_medium;
               filmSlideViewData.type = EvleniaDataUtils.EntityTypeToDetailsScreenType( entityData.data[ i ].category.id );

				// Channel, Lanrenia and Me posters skip the image cache.
				filmSlideViewData.useImageCache = filmSlideViewData.type != HardCodedEvleniaData.DetailsScreenType.Channel && filmSlideViewData.type != HardCodedEvleniaData.DetailsScreenType.Lanrenia && filmSlideViewData.type != HardCodedEvleniaData.DetailsScreenType.Me;

				// When both are set, Similarity overwrites the flag index, so a percentage wins.
				// For example, Similarity 87 gives "87%".
				if( entityData.data[ i ].FlagIndex >= 0 )
                    filmSlideViewData.flag = entityData.data[ i ].FlagIndex.ToString();
                if ( entityData.data [ i ].Similarity >= 0 )
					filmSlideViewData.flag = entityData.data [ i ].Similarity + "%";
				filmSlideViewData.href = entityData.data[ i ].self != null && !String.IsNullOrEmpty( entityData.data[ i ].self.href ) ? entityData.data[ i ].self.href : null;

				data.Add( filmSlideViewData );
			}
			else
			{
				data.Add( null );
			}
		}
		// A trailing end marker slide always follows the data.
		EntitySlideViewData endSlideData = new EntitySlideViewData();
		endSlideData.isTheEnd = true;
		data.Add( endSlideData );
		
		// Keeps the user's current position across page loads, clamped so it is never negative.
		int startSlideIndex = Mathf.Max( rotor.SelectedDataIndex, 0 );

		entityRotors[ groupIndex ].SetSlideDataSet<EntitySlideViewData>( data, startSlideIndex, false );
	}
	
	void HandleEntitiesRequestFail( EvleniaErrorCodes error, int presetIndex, int filterIndex, int groupIndex )
	{
		// Do nothing. User already has current data, and complaining would hurt user experience.
	}
	
	/// <summary>
	/// All filter rotors are hidden first, so at most one is active afterwards;
	/// RotorAboveFilmRotors relies on this. The genre rotor is shown even with zero items, but the
	/// friend and ticket rotors need at least one.
	/// </summary>
	public void HandleSelectedPresetChanged()
	{
		// Hide now-unused filter rotors.
		if( genreRotor != null )
			genreRotor.gameObject.SetActive( false );

		if( friendRotor != null )
			friendRotor.gameObject.SetActive( false );

		if( ticketRotor != null )
			ticketRotor.gameObject.SetActive( false );
		
		// If the preset has filter data, find and initialize its filter-specific rotor.
		RotorData.FilterData filterData = browseModel.GetFilterDataForPreset( browseModel.selectedPresetIndex );
		if( filterData != null )
		{
			if( filterData.id == "genre" )
			{
				// Prepare or show genre rotor.
				if( genreRotor == null )
				{
					GameObject prefab = (GameObject)Instantiate( genreRotorPrefab.gameObject );
					prefab.transform.parent = rotorStack.transform;
					prefab.name = "Genre Rotor";
					genreRotor = prefab.GetComponent<MarqueeRotor>();
					genreRotor.OnSnapToFacingSlide += HandleChangeFilterFacingSlide;
				}
				else
				{
					genreRotor.gameObject.SetActive( true );
				}
				
				// Fill the genre rotor with data.
				List<System.Object> data = new List<System.Object>();
				for( int i = 0; i < filterData.items.Length; i++ )
				{
					RotorData.FilterDataItem item = filterData.items[ i ];
					
					GenreSlideData vd = new GenreSlideData();
					vd.name = item.name;
					vd.imageURL = EvleniaApiHttpHeader.instance.ProtocolScheme + EvleniaApiHttpHeader.instance.HostName + "/img/mobile/ipad/evlenia/genres/genre-" + item.id + ".png";
					data.Add( vd );
				}
				genreRotor.SetSlideDataSet<GenreSlideData>( data, browseModel.selectedFilterItemIndex, true );
			}
			else if( filterData.id == "friends" )
			{
				if( filterData.items.Length > 0 )
				{
					// Prepare or show friend rotor.
					if( friendRotor == null )
					{
						GameObject prefab = (GameObject)Instantiate( friendRotorPrefab.gameObject );
						prefab.transform.parent = rotorStack.transform;
						prefab.name = "Friend Rotor";
						friendRotor = prefab.GetComponent<MarqueeRotor>();
						friendRotor.OnSnapToFacingSlide += HandleChangeFilterFacingSlide;
					}
					else
					{
						friendRotor.gameObject.SetActive( true );
					}
					
					// Fill the friend rotor with data.
					List<System.Object> data = new List<System.Object>();
					// The friend data is padded with empty entries up to the rotor's slide count,
					// so no existing slide is left holding a previous friend.
					for( int i = 0; i < Mathf.Max( friendRotor.slideCount, filterData.items.Length ); i++ )
					{
						FriendSlideNGUI.FriendSlideData vd = new FriendSlideNGUI.FriendSlideData();
						if( i >= filterData.items.Length )
						{
							vd.friendName = string.Empty;
							vd.photoURL = string.Empty;
						}
						else
						{
							RotorData.FilterDataItem item = filterData.items[ i ];
							vd.friendName = TruncateFriendName(item.name);
							vd.photoURL = item.image + "&type=large";
						}
						data.Add( vd );
					}
					friendRotor.SetSlideDataSet<FriendSlideNGUI.FriendSlideData>( data, browseModel.selectedFilterItemIndex, true );
				}
			}
			else if( filterData.items.Length > 0 )
			{
				// Prepare or show ticket rotor.
				if( ticketRotor == null )
				{
					GameObject prefab = (GameObject)Instantiate( ticketRotorPrefab.gameObject );
					prefab.transform.parent = rotorStack.transform;
					prefab.name = "Ticket Rotor";
					ticketRotor = prefab.GetComponent<MarqueeRotor>();
					ticketRotor.OnSnapToFacingSlide += HandleChangeFilterFacingSlide;
				}
				else
				{
					ticketRotor.gameObject.SetActive( true );
				}
				
				// Fill the ticket rotor with data.
				float brightenUpRandomColor = 0.21568626f; // Lightens the color by guaranteeing a certain value along each least-significant channel.
				float lightenUpRandomColor = 0.78431374f;
				Color ticketTint = new Color( UnityEngine.Random.value * brightenUpRandomColor + lightenUpRandomColor, UnityEngine.Random.value * brightenUpRandomColor + lightenUpRandomColor, UnityEngine.Random.value * brightenUpRandomColor + lightenUpRandomColor, 1 );
				List<System.Object> data = new List<System.Object>();
				for( int i = 0; i < filterData.items.Length; i++ )
				{
					RotorData.FilterDataItem item = filterData.items[ i ];
					
					TicketSlideData vd = new TicketSlideData();
					vd.name = String.IsNullOrEmpty( item.name ) ? string.Empty : item.name;
					vd.ticketTint = ticketTint;
					data.Add( vd );
				}
				ticketRotor.SetSlideDataSet<TicketSlideData>( data, browseModel.selectedFilterItemIndex, true );
			}else{
				//Undocumented presets (no filter)
				AnalyticsManager.trackMarqueeEvent( browseModel.selectedPresetData.name, null );
			}
		}
		
		// Changing the preset always resets the filter-dependent rows.
		HandleSelectedFilterChanged();
	}
	
	// No Intent (e.g. IntentChangeCollection()). Event must happen when genre rotor is changed normally, or if the preset itself is changed.
	public void HandleSelectedFilterChanged()
	{
		// The search preset is not reloaded by group request here; its rows come from the search
		// flow.
		ClearEntityRotors();
		
		if( browseModel.selectedPresetData.id != "search" )
		{
			browseModel.RequestGroupsInPreset( browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex
				, (int)serviceFilterModel.visibleMediaType
				, serviceFilterModel.showOnlyMyServices );
			
			RotorData.FilterData filterData = browseModel.GetFilterDataForPreset( browseModel.selectedPresetIndex );
			if( browseModel.selectedFilterItemIndex != -1 )
			{
				// Assumes the selected filter index is within range of the preset's filter items
				// whenever filter data exists.
				AnalyticsManager.trackMarqueeEvent( browseModel.selectedPresetData.name, filterData != null ? filterData.items[ browseModel.selectedFilterItemIndex ].name : null );
			}
		}
	}
	
	void HandleChangeMarqueeFacingSlide( RotorBase marqueeRotor )
	{
		// Communicate the user's preset choice to BrowseModel.
		// BrowseModel will then alert this controller of what rotors it needs to obtain and continue
		// updating.
		browseModel.selectedPresetIndex = marqueeRotor.SelectedDataIndex;
	}

	// Agnostic update method. Doesn't care about why the rotor needs refreshing.
	public void RefreshCurrentRotor()
	{
		ClearEntityRotors();
		
		// Search rows are refreshed by re-running the current search text rather than by group
		// request.
		if( browseModel.selectedPresetData.id != "search" )
		{
			browseModel.RequestGroupsInPreset( browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex
				, (int)serviceFilterModel.visibleMediaType
				, serviceFilterModel.showOnlyMyServices );
		}
		else
		{
			browseModel.RequestSearch( rotorHudController.GetSearchFieldText() );
		}
	}
	
	public void UpdateEntitySlideLabelsVisibility()
	{
		// This walks only the shown rotors, and it reads slideCount before the slides null check.
		for( int i = 0; i < numRotorsShown; i++ )
		{
			for( int j = 0; j < entityRotors[i].slideCount; j++ )
			{
				if( entityRotors[i].slides != null )
				{
					SimpleEntitySlide slide = entityRotors[i].slides[j] as SimpleEntitySlide;
					if( entityRotors[i].slides[j] != null )
					{
						slide.UpdateSlideLabelVisibility();
					}
				}
			}
		}
	}
	
	public void EnableCarouselRotation( bool rotate )
	{
		for( int i = 0; i < entityRotors.Length; i++ )
		{
			if( entityRotors[ i ] != null && entityRotors[ i ].gameObject.activeInHierarchy )
			{
				entityRotors[ i ].RotationEnabled = rotate;
			}
		}
	}
	
	/// <summary>
	/// An out-of-range index or a negative one clears the filter selection. filterData is assumed
	/// non-null whenever a filter rotor fires.
	/// </summary>
	void HandleChangeFilterFacingSlide( RotorBase filterRotor )
	{
		int presetIndex = browseModel.selectedPresetIndex;
		RotorData.FilterData filterData = browseModel.GetFilterDataForPreset( presetIndex );
		int filterIndex = filterRotor.SelectedDataIndex;
	
		if( filterIndex >= 0 && filterIndex < filterData.items.Length )
		{
			RotorData.FilterDataItem filterItem = filterData.items[ filterIndex ];
			browseModel.selectedFilterItem = filterItem.id;
		}
		else
		{
			browseModel.selectedFilterItem = null;
		}
	}
	
	/// <summary>
	/// Only rotors up to numRotorsShown are destroyed. Slots above that are never filled, because
	/// creation happens only in the showing queue.
	/// </summary>
	void ClearEntityRotors()
	{
		// Prevent further rotors from being shown.
		numRotorsToShow = 0;
		
		// Hide and destroy already-created rotors.
		for( int i = 0; i < numRotorsShown; i++ )
		{
			Destroy( entityRotors[ i ].gameObject );
			entityRotors[ i ] = null;
		}
		numRotorsShown = 0;
		numEntityRotorsCreated = 0;
		
		// Remove instantiated unneeded film rotor textures, which are frequently several MB in scope each.
		Invoke( "UnloadUnusedAssets", 0.25f );
		
		// Clear the rotors from DetailsScreen.
		SendMessage( "IntentClearRotors" );
	}
	
	void UnloadUnusedAssets()
	{
		GlobalInitalizer.UnloadUnusedResources();
	}
	
	void HandleVisibleMediaTypeChange()
	{
		cameraManager.AnimateCameraTo( cameraManager.CameraIdealTopY, 0.3f );
		RefreshCurrentRotor();
	}
	
	void HandleVisibleServiceTypeChange()
	{
		cameraManager.AnimateCameraTo( cameraManager.CameraIdealTopY, 0.3f );
		RefreshCurrentRotor();
	}
	
	/// <summary>
	/// Keeps the first letter after the last space and adds a full stop, so "Ann Lee" becomes "Ann
	/// L.". A name with no space, or ending in a single letter, is returned unchanged.
	/// </summary>
	private string TruncateFriendName( string name )
	{
		int index = name.LastIndexOf(" ");
		if( index != -1 && name.Length > index + 2 )
		{
			return name.Substring( 0, index + 2 ) + '.';
		}
		return name;
	}

	/// <summary>
	/// A one-shot subscription: it unsubscribes first, then requests entities for the matching
	/// index.
	/// </summary>
	private void HandleRotorNearCameraSpaceChanged( FilmRotor rotor )
	{
		rotor.OnIsNearCameraSpaceChanged -= HandleRotorNearCameraSpaceChanged;

		for( int i = 0; i < entityRotors.Length; i++ )
		{
			if( entityRotors[ i ] == rotor )
			{
				RotorData.PresetGroupsData groupData = browseModel.GetGroupData(browseModel.selectedPresetIndex, browseModel.selectedFilterItemIndex);
				if( groupData != null && groupData.groups != null && groupData.groups.Length > 0 )
				{
					RequestEntitiesInGroup( i, groupData.groups[ i ].count, entityRotors[ i ].slideCount );
				}
			}
		}
	}
	
	// Visuals:
	void HandleSearchBegin()
	{
		ClearEntityRotors();
	}
	
	void HandleSearchComplete()
	{
		// Only the unfiltered search preset displays search results.
		if( browseModel.selectedPresetIndex != browseModel.searchPresetIndex || browseModel.selectedFilterItemIndex != -1 )
			return;
		ShowFilmRotors();
	}
	
	private int GetIndexOfRotor( RotorBase rotor )
	{
		for( int i = 0; i < entityRotors.Length; i++ )
		{
			if( entityRotors[ i ] == rotor )
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The shared hidden prefab is given this slide prefab just for the Instantiate call, then
	/// reset to null, so each instance keeps its own slide type.
	/// </summary>
	void CreateEntityRotor( SimpleEntitySlide entitySlidePrefab )
	{
		int rotorIndex = numEntityRotorsCreated;

		// Instantiate FilmRotor with the chosen type of prefab.
		filmRotorPrefab.slideGameObjectPrefab = entitySlidePrefab.gameObject;
		GameObject rotorPrefab = (GameObject)Instantiate( filmRotorPrefab.gameObject );
		filmRotorPrefab.slideGameObjectPrefab = null;

		rotorPrefab.transform.parent = rotorStack.transform;
		rotorPrefab.name = "Film Rotor " + rotorIndex.ToString();

		entityRotors[ rotorIndex ] = rotorPrefab.GetComponent<FilmRotor>();

		entityRotors[ rotorIndex ].OnAllSlidesCreated += HandleRotorCreated;

		entityRotors[ rotorIndex ].OnBeginDrag += HandleRotorBeginDrag;
		entityRotors[ rotorIndex ].OnEndDrag += HandleRotorEndDrag;
		entityRotors[ rotorIndex ].OnGrow += HandleRotorGrow;
		entityRotors[ rotorIndex ].OnShrink += HandleRotorShrink;
	}

	/// <summary>
	/// Counted only after all slides exist. Update and pagination use this count.
	/// </summary>
	void HandleRotorCreated( RotorBase rotor )
	{
		rotor.OnAllSlidesCreated -= HandleRotorCreated;
		numEntityRotorsCreated++;
	}

	void HandleRotorBeginDrag( RotorBase rotor )
	{
		BroadcastMessage( Messages.BeginRotorDrag, IndexOfRotor( rotor ), SendMessageOptions.DontRequireReceiver );
	}
	
	void HandleRotorEndDrag( RotorBase rotor )
	{
		BroadcastMessage( Messages.EndRotorDrag, IndexOfRotor( rotor ), SendMessageOptions.DontRequireReceiver );
	}
	
	void HandleRotorGrow( RotorBase rotor )
	{
		BroadcastMessage( Messages.GrowRotor, IndexOfRotor( rotor ), SendMessageOptions.DontRequireReceiver );
	}
	
	void HandleRotorShrink( RotorBase rotor )
	{
		BroadcastMessage( Messages.ShrinkRotor, IndexOfRotor( rotor ), SendMessageOptions.DontRequireReceiver );
	}

	// Pick which prefab to instantiate, depending on what is fit for the preset.
	SimpleEntitySlide DetermineEntitySlidePrefab()
	{
		SimpleEntitySlide prefab;
		if( browseModel.selectedPreset == "award-winners" || browseModel.selectedPreset == "best-of" || browseModel.selectedPreset == "community" )
		{
			prefab = awardEntitySlidePrefab;
		}
		else
		{
			prefab = simpleEntitySlidePrefab;
		}
		return prefab;
	}
	
	private int IndexOfRotor( RotorBase rotor )
	{
		for( int i = 0; i < entityRotors.Length; i++ )
		{
			if( entityRotors[ i ] == rotor )
			{
				return i;
			}
		}
		return -1;
	}

	private void RetryPresetRequest()
	{
		browseModel.RequestPresets( false );
	}
}
