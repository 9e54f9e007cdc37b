/*
 * Shows a prompt after a chapter is cleared, with two buttons found by child name. NextButton
 * raises eventHandler with the next dungeon id from config, and StayButton destroys the prompt.
 * Data only stores the record for that lookup, since CommitData does nothing.
 */
using UnityEngine;

public class DungeonNextAlert : UIAutoCommitBehaviour
{
    private UIButton comfirm;
    private UIButton cancel;
    private FubenDungeonListVO mData;
    public EventHandler eventHandler;

    public FubenDungeonListVO Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    protected override void Start()
    {
        // The buttons are found by child object name, so the prefab must contain NextButton and
        // StayButton.
        comfirm = UnityHelper.GetButton(transform, "NextButton");
        cancel = UnityHelper.GetButton(transform, "StayButton");
        EventDelegate.Add(comfirm.onClick, OnClickComfirm);
        EventDelegate.Add(cancel.onClick, OnClickCancel);
        base.Start();
    }

    void OnDestroy()
    {
        if (comfirm != null)
        {
            EventDelegate.Remove(comfirm.onClick, OnClickComfirm);
        }

        if (cancel != null)
        {
            EventDelegate.Remove(cancel.onClick, OnClickCancel);
        }

        if (eventHandler != null)
        {
            eventHandler = null;
        }
    }

    protected override void CommitData()
    {

    }

    protected void OnClickComfirm()
    {
        if (mData != null)
        {
            XmlDungeon d = XmlModel.Get<XmlDungeon>(mData.dungeon_id);
            // Only a positive next_dungeon is raised; the prompt itself stays open, and the
            // handler decides what follows.
            if (d.next_dungeon > 0)
            {
                eventHandler(d.next_dungeon);
            }
        }
    }

    protected void OnClickCancel()
    {
        Destroy(gameObject);
    }
}
