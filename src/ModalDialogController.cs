using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows queued modal dialogs one at a time, each with an optional title, a message and its
/// buttons; a pressed button closes the dialog and reports its index to onCloseDialog.
/// </summary>
public class ModalDialogController : MonoBehaviour
{
	public delegate void CloseDialogDelegate(int buttonIndex);

	public class DialogData
	{
		public string title;
		public string message;
		public string[] buttons;
		public CloseDialogDelegate onCloseDialog;
	}

	private Queue<DialogData> dialogs = new Queue<DialogData>();
	private GameObject dialogView;

	public bool isDialogVisible
	{
		get { return dialogView != null; }
	}

	public void Enqueue(DialogData data)
	{
		dialogs.Enqueue(data);
		if (!isDialogVisible)
			ShowNext();
	}

	/// <summary>
	/// Receives the dialogs that other scene scripts send by message.
	/// </summary>
	private void CreateGenericDialog(DialogData data)
	{
		Enqueue(data);
	}

	private void ShowNext()
	{
		if (dialogs.Count == 0)
			return;

		DialogData data = dialogs.Dequeue();
		dialogView = NGUITools.AddChild(UICamera.mainCamera.gameObject);
		dialogView.name = "Modal Dialog";
		AddLabel("Dialog Title", data.title);
		AddLabel("Dialog Message", data.message);

		string[] buttons = data.buttons ?? new string[0];
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject button = AddLabel("Dialog Button " + i, buttons[i]).gameObject;
			button.AddComponent<BoxCollider>();
			int buttonIndex = i;
			UIEventListener.Get(button).onClick += go => Close(data, buttonIndex);
		}
	}

	private UILabel AddLabel(string name, string text)
	{
		GameObject go = NGUITools.AddChild(dialogView);
		go.name = name;
		UILabel label = go.AddComponent<UILabel>();
		label.text = text ?? string.Empty;
		return label;
	}

	private void Close(DialogData data, int buttonIndex)
	{
		Destroy(dialogView);
		dialogView = null;
		if (data.onCloseDialog != null)
			data.onCloseDialog(buttonIndex);
		if (!isDialogVisible)
			ShowNext();
	}
}
