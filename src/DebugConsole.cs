using UnityEngine;
using System;

/**
 * A debug on-screen console.
 */
public class DebugConsole : DebugInfoAbstract
{
	/// <summary>
	/// The number of newest messages we can display at any given time.
	/// </summary>
	private const int mBufferSize = 7;
	
	/// <summary>
	/// Our ring buffer of (newest) debug messages.
	/// </summary>
	private string[] mMsgBuffer;
	
	
	/// <summary>
	/// Reference to debug output being written.
	/// As Events/Messages occur, this count can exceed # messages in buffer.
	/// </summary>
	private int mWriteIndex;
	
	/// <summary>
	/// Are we registered for and listening to debug log events.
	/// </summary>
	private bool mListening;
	
	
	/// <summary>
	/// Holds the 7 most recent log lines in a ring buffer.
	/// </summary>
	public DebugConsole() : base()
	{
		mMsgBuffer = new string[mBufferSize];
		mWriteIndex = 0;
		mListening = false;
	}
	
	
	/// <summary>
	/// Attach listener.
	/// </summary>
	public override void Setup()
	{
        // The flag keeps repeated Setup calls from adding the handler twice.
        if(!mListening)
        {
		    EvleniaLogger.instance.OnDebugLogEvent += DebugLogEvent;
            mListening = true;
        }
	}
	
	/// <summary>
	/// Remove, detach listener.
	/// Important to remove listener and avoid memory leak.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		
        if(mListening)
        {
		    EvleniaLogger.instance.OnDebugLogEvent -= DebugLogEvent;
            mListening = false;
        }
	}
	
	/// <summary>
	/// Draw most recent debug output.
	/// </summary>
	public override void Render() 
	{
		string display = string.Empty;
		
		// Oldest message is at the current write position.
		int offset = mWriteIndex % mBufferSize;
		
		for(int i = 0; i < mBufferSize; i++) 
		{
		    // Unfilled slots are null and show as blank lines.
		    display += mMsgBuffer[(offset + i) % mBufferSize] + "\n";    
		}
		
		GUILayout.Label(display, mDetailStyle);
	}
	
	
	/// <summary>
	/// Handle the "On Debug Log Event" soliciting this object.
	/// Feeds message in round-robin pattern.
	/// </summary>
	/// <param name='msg'>
	/// The debug message passed.
	/// </param>
	private void DebugLogEvent(string msg)
    {
		// next write location
        int nextWriteIdx = mWriteIndex % mBufferSize;
			
        // Each line is prefixed with the local time of arrival.
        mMsgBuffer[nextWriteIdx] = string.Format("{0}: {1}", DateTime.Now, msg);
			        
        // Keeps growing rather than wrapping; only its value modulo 7 is used, and it would
        // overflow after int.MaxValue writes.
        mWriteIndex++;  // next write position, index can grow beyond buffer size 
    }
}
