/*
 * Setting Data looks up the XmlBuf with that key and shows its name; null, empty or unknown keys
 * leave the label unchanged.
 */
using UnityEngine;

public class UIBattleBuffRenderer : MonoBehaviour {
    public UILabel label;
    private string mData;
    private void CommitData() {
        if (mData == null || mData == string.Empty) {
            return;
        }
        XmlBuf buf = XmlModel.Get<XmlBuf>(mData);
        if (buf != null) {
            label.text = buf.name;
        }
    }

    public string Data {
        get { return mData; }
        set {
            mData = value;
            CommitData();
        }
    }
}
