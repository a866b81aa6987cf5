/*
 * Debug panel showing build info, the user agent, the device model and the maximum heap size.
 */
using UnityEngine;

public class GeneralDebugInfo : DebugInfoAbstract
{
	private string mSystem;
	private string mHeapSize;

	public GeneralDebugInfo()
		: base()
	{
	}

	public override void Setup()
	{
		isReady = true;
		SytarixUtils utils = new SytarixUtils();
        // The heap size is read once here; Render reuses the cached string.
        mHeapSize = utils.getHeapSize().ToString();
	}

	public override void Reset()
	{
		base.Reset();
	}

	public override void Render()
	{
	    // Rebuilt on every Render call, so the user agent and device model are read fresh each
	    // frame.
	    mSystem = string.Format("System Info: {0}\nMax Heap Size Allowed: {1}\nDevice Model: {2}", 
			EvleniaApiHttpHeader.instance.UserAgent,
			mHeapSize,
			SystemInfo.deviceModel);
		
		string title = string.Format("\nGeneral Debug Info: ");
		GUILayout.Label(title, mTitleStyle);
		GUILayout.Label(string.Format("{0}", GlobalInitalizer.About()), mDetailStyle);
		GUILayout.Label(string.Format("{0}", mSystem), mDetailStyle);
	}
}
