/*
 * A single action button in the genuine popup. Its data is an ASObject: "name" becomes the
 * caption, and "type" is raised through eventHandler on click, with the whole ASObject as the
 * payload.
 */
using UnityEngine;

public class GenuineAlertBtnItemRenderer : UIItemRenderer
{
    private UILabel mLbL;

    protected override void CommitData()
    {
        ASObject mData = (ASObject) this.mData;
        string name = (string) mData["name"];
        this.mLbL.text = name;
        this.mLbL.MakePixelPerfect();
    }

    private void OnClick()
    {
        AudioManager.PlayButtonSound();
        // Without a handler, a click only plays the sound.
        if (this.eventHandler != null)
        {
            ASObject mData = (ASObject) this.mData;
            string type = (string) mData["type"];
            this.eventHandler.Invoke(type, this.mData);
        }
    }

    protected override void Start()
    {
        this.mLbL = UnityHelper.GetLabel(base.transform, "Label");
        base.Start();
    }
}
