/*
 * Debug panel showing the Mono heap and used sizes, read through native functions linked into the
 * app.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class MemoryDebugInfo : DebugInfoAbstract
{
	public MemoryDebugInfo()
		: base()
	{
	}

	public override void Setup()
	{
		isReady = true;
	}

	public override void Reset()
	{
		base.Reset();
	}

	public override void Render()
	{
		string title = string.Format("\nMemory Debug Info: ");
		GUILayout.Label(title, mTitleStyle);
		
		// Integer division truncates to whole megabytes; for example, 52,428,800 bytes shows as
		// 50.
		GUILayout.Label(string.Format("  Mono Heap Size: {0} MB", GetMonoHeapSize() / (1024 * 1024)), mDetailStyle);
		GUILayout.Label(string.Format("  Mono Used Size: {0} MB", GetMonoUsedHeapSize() / (1024 * 1024)), mDetailStyle);
	}

	#region Native Calls to Hacked-in Objective-C Functions
	
	[DllImport("__Internal")]
	private static extern long mono_gc_get_heap_size();
	
	[DllImport("__Internal")]
	private static extern long mono_gc_get_used_size();
	
	#endregion
	
	public static uint GetMonoHeapSize()
	{
		// The long result is cast to uint, so values of 4 GB or more wrap around.
		return (uint)mono_gc_get_heap_size();
	}
	
	public static uint GetMonoUsedHeapSize()
	{
		return (uint)mono_gc_get_used_size();
	}

}
