using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen of a TV show's actions on one service: the service banner, a header, a status text
/// and a list of buttons (seasons, episodes or actions); a button reports its index.
/// </summary>
public class TvServiceActionScreen : MonoBehaviour
{
	public GameObject backButton;
	public GameObject closeButton;
	public UILabel screenTitleLabel;
	public UILabel statusLabel;
	public UITexture serviceBanner;
	public LayoutList headerList;
	public GameObject headerLabelPrefab;
	public LayoutList listContainer;
	public GameObject listItemButtonPrefab;

	public event Action<int> onListItemButtonClick;

	public void InitializeHeaderFragment(List<string> headers)
	{
		foreach (string header in headers) {
			UILabel label = headerList.Create<UILabel>(headerLabelPrefab);
			label.text = header;
			headerList.AddToList(label.transform);
		}
	}

	public void InitializeListContainerFragment(List<string> items, object itemData)
	{
		for (int i = 0; i < items.Count; i++) {
			EvleniaButton button = listContainer.Create<EvleniaButton>(listItemButtonPrefab);
			button.name = items[i];
			button.GetComponentInChildren<UILabel>().text = items[i];
			listContainer.AddToList(button.transform);

			int index = i;
			UIEventListener.Get(button.gameObject).onClick += go => {
				if (onListItemButtonClick != null)
					onListItemButtonClick(index);
			};
		}
	}

	public void SetBanner(string serviceBannerPath)
	{
		ImageManager.instance.RequestImage(this, serviceBannerPath, texture => serviceBanner.mainTexture = texture, true);
	}

	public void SetStatusText(string text)
	{
		statusLabel.text = text;
	}
}
