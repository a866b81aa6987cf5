/*
 * List item that only loads a texture from the given image path and shows it once it arrives.
 */
using UnityEngine;

public class ScrollingListPanelTrailerItem : ScrollingListPanelItem
{
    public UITexture image;

    private Data _dataProvider;
    public override object dataProvider
    {
        get { return _dataProvider; }
        set
        {
            _dataProvider = (Data)value;

            // The callback leaves the current texture in place when the request delivers null.
            ImageManager.instance.RequestImage(
                this,
                _dataProvider.imagePath,
                delegate(Texture2D texture)
                {
                    if (texture != null)
                        image.mainTexture = texture;

                }, true
            );
        }
    }

    public class Data
    {
        public string imagePath;
    }
}
