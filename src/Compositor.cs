/*
 * Renders CompositeJobs into textures with one hidden camera plus a shared GUITexture and GUIText
 * that each layer configures in turn. A job is either rendered at once through CreateTexture or
 * queued and handled in Update. Each job's layers are drawn into a render texture at half the
 * job's size. The result is read back into a Texture2D and handed to the job's OnJobComplete.
 */
using UnityEngine;
using System.Collections.Generic;

public class Compositor : MonoBehaviour
{
	#region Static Fields
	
	/// <summary>
	/// Counts composites since the last unload. With a maximum of 25, the 26th composite triggers
	/// Resources.UnloadUnusedAssets and resets the count to 0.
	/// </summary>
	private static int NUM_COMPOSITES = 0;
	private static int MAX_COMPOSITES = 25;
	
	#endregion
	
	
	#region Static Properties
	
	private static Compositor _instance;
	public static Compositor instance {
		get { 
			// Loads and clones the Compositor prefab from Resources. The clone's Awake sets
			// _instance, so later calls return that same object.
			if (_instance == null) {
				GameObject prefab = (GameObject)Resources.Load("Compositor");
				var cloneGameObject = (GameObject)Instantiate(prefab);
				cloneGameObject.name = "Compositor";
				return cloneGameObject.GetComponent<Compositor>();
			}
			return _instance;
		}
	}
	
	#endregion

	
	private Queue<CompositeJob> jobs = new Queue<CompositeJob>();
	
    public Camera compCamera;
	public GUITexture compGuiTexture;
	public GUIText compGuiText;

	void Awake ()
	{
		// Singleton
		if (_instance != null) {
			// A second Compositor destroys itself, so only the first stays registered.
			Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
	}

	void Start ()
	{
		// These stay inactive until a job runs, so nothing is rendered outside CreateTexture.
		compCamera.gameObject.SetActive(false);
		compGuiTexture.gameObject.SetActive(false);
		compGuiText.gameObject.SetActive(false);
	}
	
	public void QueueJob(CompositeJob job)
	{
		jobs.Enqueue(job);
	}
	
	// these need to live in Udpate because only update can do the GUI stuff
	void Update ()
	{
		// At most one queued job is rendered per frame.
		if (jobs.Count > 0) {
			CreateTexture(jobs.Dequeue());
		}
	}

	public void CreateTexture (CompositeJob job)
	{
		if (job == null) {
			return;
		}
		
		compCamera.gameObject.SetActive(true);
		
		// init render texture
		var divisor = 2;
		// Example: a 512 x 256 job renders into a 256 x 128 texture.
		var renderTexture = new RenderTexture(job.textureWidth / divisor, job.textureHeight / divisor, job.depth, job.renderTextureFormat);
		renderTexture.isPowerOfTwo = false;
		compCamera.targetTexture = renderTexture;
		renderTexture.Create();
		
		foreach (var layer in job.layers) {
			renderTexture.MarkRestoreExpected();
						
			layer.Prerender();
			
			// A disabled layer still runs Prerender, which hides its GUI object, but it is not
			// rendered and gets no Postrender.
			if (layer.isEnabled) {
				compCamera.Render();
				
				layer.Postrender();	
			}			
		}
		
		// init result texture
		Texture2D resultTexture = new Texture2D(job.textureWidth / divisor, job.textureHeight / divisor, job.resultTextureFormat, false);
		RenderTexture.active = renderTexture;
		resultTexture.ReadPixels(new Rect(0, 0, (job.textureWidth / divisor), (job.textureHeight / divisor)), 0, 0);
		resultTexture.Apply();
		RenderTexture.active = null;
		
		// clean up
		renderTexture.DiscardContents();
		renderTexture.Release();
		job.OnJobComplete(resultTexture);
		
		compCamera.gameObject.SetActive(false);
		compGuiTexture.gameObject.SetActive(false);
		compGuiText.gameObject.SetActive(false);
		
		// attemp to clear up memory
		NUM_COMPOSITES ++;
		if (NUM_COMPOSITES > MAX_COMPOSITES) {
			Resources.UnloadUnusedAssets();
			NUM_COMPOSITES = 0;
		}
	}
}
