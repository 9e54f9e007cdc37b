/*
 * Keeps the guide's shared state: the current step, the open-condition record that started it,
 * which story ids have been seen, and a save-point counter sent over the socket.
 * Execute(XmlOpenConditions) stores the conditions and falls through to Execute(int), which shows
 * the Guide module unless an ExecuteAction observer is registered. Save points go out on the same
 * (1, 4) channel whose reply callback the constructor registers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideModel : Model
{
    private int mStep;
    /// <summary>
    /// Seen flags per story id; ids never set read back as false in GetStory.
    /// </summary>
    private Dictionary<int, bool> mStoryMap;
    private XmlOpenConditions mOpen;
    private SocketManager mSocketManager;
    private int mPoint = 1000;

    public GuideModel()
        : base()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(1, 4, SavePointCallback, false);
        mStoryMap = new Dictionary<int, bool>();
    }

    private void SavePointCallback(ASObject response, ASObject request)
    {

    }

    public int Step
    {
        get
        {
            return mStep;
        }
        set
        {
            mStep = value;
        }
    }

    public XmlOpenConditions Open
    {
        get
        {
            return mOpen;
        }
        set
        {
            mOpen = value;
        }
    }

    public void Execute(int step)
    {
        if (HasObserver("ExecuteAction") == true)
        {
            return;
        }
        mStep = step;
        ModuleManager.Show("Guide", null);
    }

    public void Execute(XmlOpenConditions xml)
    {
        mOpen = xml;
        Execute(xml.guide_step);
    }

    public void SetStory(int id, bool value)
    {
        if (mStoryMap.ContainsKey(id))
        {
            mStoryMap[id] = value;
        }
        else
        {
            mStoryMap.Add(id, value);
        }
    }

    public bool GetStory(int id)
    {
        if (mStoryMap.ContainsKey(id))
        {
            return mStoryMap[id];
        }
        return false;
    }

    public void DoSavePoint()
    {
        ASObject data = new ASObject();
        data["user_id"] = GlobalModel.GetUser().id;
        // Post-increment sends the current value and then advances it: starting at 1000, the first
        // save sends 1000 and the next sends 1001.
        data["step_id"] = mPoint++;
        mSocketManager.PushMessage(1, 4, data);
    }

    public void DoSavePoint(int point)
    {
        mPoint = point;
        DoSavePoint();
    }
}
