/*
 * Full-screen popup loaded from the Formation module under the first UI root; its Back button
 * reports state 1 to an optional close handler and then destroys the popup.
 */
using UnityEngine;

public class FormationDesignPopup : MonoBehaviour
{
    private static FormationDesignPopup mInstance = null;

    public UIButton buttonBack;
    public UISprite shadow;

    private CloseEventHandler mCloseHandler;
    
    /// <summary>
    /// Button and shadow are looked up by child name, replacing any inspector values, before the
    /// click is attached.
    /// </summary>
    void Start()
    {
        buttonBack = UnityHelper.GetButton(transform, "Back");
        shadow = UnityHelper.GetSprite(transform, "Shadow");
        AddEvent();
    }

    void Update()
    {
    }

    private void AddEvent()
    {
        EventDelegate.Add(buttonBack.onClick, OnClickClose);
    }

    public CloseEventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

    public static void Show(CloseEventHandler closeHandler = null)
    {
        // If the asset fails to load, nothing is shown and no handler is stored.
        GameObject obj = AssetManager.LoadAtModule("FormationDesignPopup", "Formation");
        if(obj == null){
            return;
        }
        GameObject go = Instantiate(obj) as GameObject;
        go.transform.parent = UIRoot.list[0].transform;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localRotation = Quaternion.identity;
        if (Config.Aspect > 0.7f)
        {
            go.transform.localScale = Vector3.one * 0.9f;
        }
        else
        {
            go.transform.localScale = Vector3.one;
        }
        // mInstance always refers to the popup shown last.
        mInstance = go.GetComponent<FormationDesignPopup>();
        mInstance.CloseHandler = closeHandler;
        // The shadow is enlarged by 1/0.9 to undo the 0.9 scale: RealHeight 720 gives 800, which
        // renders as 720.
        if (Config.Aspect > 0.7f)
        {
            mInstance.shadow.height = (int)(Config.RealHeight / 0.9f);
            mInstance.shadow.width = (int)(Config.RealWidth / 0.9f);
        }
        else
        {
            mInstance.shadow.height = (int)Config.RealHeight;
            mInstance.shadow.width = (int)Config.RealWidth;
        }
    }

    private void OnClickClose()
    {
        if (mCloseHandler != null)
        {
            uint state = 1;
            mCloseHandler(state);
        };
        Destroy(gameObject);
    }
}
