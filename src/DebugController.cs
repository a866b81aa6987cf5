using UnityEngine;
using System.Collections;

public class DebugController : MonoBehaviour 
{
	private EvleniaApiStatus m_mwStatus;
	private bool m_testPanelEnabled;
	private string m_testPanelLabel = "\n Enable Test Panel \n";
	private const string ENABLE_PANEL = "\n Enable Test Panel \n";
	private const string DISABLE_PANEL = "\n Disable Test Panel \n";

	/// <summary>
	/// Screen size is read once at construction; later resolution changes do not move these rects.
	/// </summary>
	private Rect mDebugWindowRect = new Rect(Screen.width - mDebugWindowWidth, 150f, mDebugWindowWidth, Screen.height - 300);
	private Rect mDebugConsoleRect = new Rect(0f, Screen.height - 150, Screen.width, 150f);
	private const int mDebugWindowWidth = 400;

	// Debug Modules
	GeneralDebugInfo		mGeneralDebugInfo;
	MemoryDebugInfo			mMemoryDebugInfo;
	RotorDebugInfo			mRotorDebugInfo;
	DebugConsole			mDebugConsole;
	LandaLinDebugInfo		jcDebug;
	EvraTia			ericDebug;

	void Start()
	{
		m_mwStatus = new EvleniaApiStatus();
		mGeneralDebugInfo = new GeneralDebugInfo();
		mMemoryDebugInfo = new MemoryDebugInfo();
		mRotorDebugInfo = new RotorDebugInfo();
		mDebugConsole = new DebugConsole();

		jcDebug = new LandaLinDebugInfo();
		ericDebug = new EvraTia();
	}

	void ResetDebugWindow()
	{
		mGeneralDebugInfo.Reset();
		mMemoryDebugInfo.Reset();
		mRotorDebugInfo.Reset();
		mDebugConsole.Reset();
	}

	/// <summary>
	/// Drains the status queue to the log, then sets up debug modules only in the rotor scene and
	/// resets them in any other.
	/// </summary>
	void Update() 
	{
		System.Collections.Generic.List<string> response = null;

		response = m_mwStatus.Dequeue();
		if( response != null )
		{
			EvleniaLogger.instance.Log( response[ 0 ], true );
		}

		// Only in rotor scene, setup the resources once. Do NOT kill it
		if( UnityEngine.Application.loadedLevelName.Equals("CylaNex") && !mRotorDebugInfo.isReady)
		{
			mRotorDebugInfo.Setup();
		}		
		
		// Only in rotor scene, setup the resources once. Do NOT kill it
		if( UnityEngine.Application.loadedLevelName.Equals("CylaNex") && !mMemoryDebugInfo.isReady)
		{
			mMemoryDebugInfo.Setup();
		}
		
		// Only in rotor scene, setup the resources once. Do NOT kill it
		if( UnityEngine.Application.loadedLevelName.Equals("CylaNex") && !mGeneralDebugInfo.isReady)
		{
			mGeneralDebugInfo.Setup();
		}
		
		// Only in rotor scene, setup the resources once. Do NOT kill it
		if( UnityEngine.Application.loadedLevelName.Equals("CylaNex") && !mDebugConsole.isReady )
		{
			mDebugConsole.Setup();
		}

		// Only reset debug modules when this module is not in the ROTOR SCENE on purpose
		if( !UnityEngine.Application.loadedLevelName.Equals("CylaNex") )
			ResetDebugWindow();

		// In the editor, the B key stands in for the Android back button.
		if( Application.isEditor && Input.GetKeyDown(KeyCode.B) )
		{
			SytarixUtilsAndroidManager.DispatchBackButtonPressedEvent();
		}
	}

	/// <summary>
	/// The test panel button shows or hides the debug and console windows and the QA helpers.
	/// </summary>
	void OnGUI()
	{
		if( GUILayout.Button( m_testPanelLabel ) )
		{
			m_testPanelEnabled = !m_testPanelEnabled;
			m_testPanelLabel = m_testPanelEnabled ? DISABLE_PANEL : ENABLE_PANEL;
		}

		if( m_testPanelEnabled )
		{
			mDebugWindowRect = GUILayout.Window( 0, mDebugWindowRect, DebugWindow, "Debug" );
			mDebugConsoleRect = GUILayout.Window( 1, mDebugConsoleRect, DebugConsole, "Console" );
			ericDebug.OnGUI();
			jcDebug.OnGUI();
		}
	}

	void DebugWindow( int windowID )
	{
		mGeneralDebugInfo.Render();
		mMemoryDebugInfo.Render();
		mRotorDebugInfo.Render();
	}
	
	void DebugConsole( int windowID )
	{
		mDebugConsole.Render();
	}
	
	/// <summary>
	/// A resumes only after B's coroutine ends, so its log line comes after all ten of B's.
	/// </summary>
	IEnumerator A() { // async method == coroutine
		yield return StartCoroutine(B());
		EvleniaLogger.instance.Log("Must be the last line!", false);
	}
	
	IEnumerator B() { // async method == coroutine		
		// This executes synchronously until a yield is reached below.
		for (int i = 0; i < 10; ++i) {
			EvleniaLogger.instance.Log("Do something loop: " + i, false);
			// One line per second, so B runs for about ten seconds.
			yield return new WaitForSeconds(1f);
		}
	}
}
