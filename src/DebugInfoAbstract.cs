/*
 * Base for on-screen debug panels, which builds the shared label styles. Subclasses implement
 * Setup to attach to their data and set isReady, and Render to draw with GUILayout. Reset clears
 * isReady.
 */
using UnityEngine;

public abstract class DebugInfoAbstract
{
	protected GUIStyle mTitleStyle;
	protected GUIStyle mTrueStyle;
	protected GUIStyle mFalseStyle;
	protected GUIStyle mDetailStyle;
	protected GUIStyle mInProgressStyle;

	protected DebugInfoAbstract()
	{
		isReady = false;

		// Titles are magenta at size 20. The other styles are size 16: green for true, red for
		// false, white for detail and yellow for in progress.
		mTitleStyle = new GUIStyle();
		mTitleStyle.normal.textColor = Color.magenta;
		mTitleStyle.fontSize = 20;

		mTrueStyle = new GUIStyle();
		mTrueStyle.normal.textColor = Color.green;
		mTrueStyle.fontSize = 16;

		mFalseStyle = new GUIStyle();
		mFalseStyle.normal.textColor = Color.red;
		mFalseStyle.fontSize = 16;

		mDetailStyle = new GUIStyle();
		mDetailStyle.normal.textColor = Color.white;
		mDetailStyle.fontSize = 16;

		mInProgressStyle = new GUIStyle();
		mInProgressStyle.normal.textColor = Color.yellow;
		mInProgressStyle.fontSize = 16;
	}

	public abstract void Setup();
	public abstract void Render();

	public bool isReady { get; protected set; }
	public virtual void Reset()
	{
		isReady = false;
	}

}
