/*
 * Drives tactic actions (compose, activate, strengthen, absorb) by sending requests on socket
 * channel 31 and applying each reply to the tactic data held by GlobalModel. The constructor
 * registers one callback per subcode; each callback checks the action result, writes the returned
 * tactics back to GlobalModel, adjusts the local caches and then notifies observers with an event
 * name. The tactic, combine and fragment lists are built lazily from GlobalModel on first request
 * and kept until Clear drops them. Lookups that scan mTactics or mFragments depend on
 * GetAllTactics or GetAllFragments having run first.
 */
using System.Collections.Generic;

public class TacticsModel : Model
{
    private TacticsValue mActiveTactics;
    private TacticsValue mSelectTactics;
    private List<TacticsValue> mTactics;
    private List<TacticsValue> mCombineTactics;
    /// <summary>
    /// Fragment cache built by GetAllFragments; GetFragmentByTID and GetSelectFragment read it
    /// directly.
    /// </summary>
    private ListCollection mFragments;
    private GlobalModel mGlobalModel;
    private SocketManager mSocketManager;

    public TacticsModel()
    {
        mGlobalModel    = ModelManager.GetModel<GlobalModel>();
        mSocketManager  = SocketManager.GetInstance();
        // Subcodes 4 and 10 share StrengthenCallback, so both strengthen requests raise the same
        // StrengthenSucceed event.
        mSocketManager.RegisterCallback(31, 2, ComposeCallback, true);
        mSocketManager.RegisterCallback(31, 3, ActiveCallback, true);
        mSocketManager.RegisterCallback(31, 4, StrengthenCallback, true);
        mSocketManager.RegisterCallback(31, 10, StrengthenCallback, true);
        mSocketManager.RegisterCallback(31, 5, AbsorbCallback, true);
    }

    /// <summary>
    /// Sorts fragments by item_id in descending order because B is compared to A; for item_ids 3
    /// and 7, the 7 comes first.
    /// </summary>
    static private int FragmentComparer(object objA, object objB)
    {
        TacticsFragmentValue valueA = objA as TacticsFragmentValue;
        TacticsFragmentValue valueB = objB as TacticsFragmentValue;
        return valueB.item_id.CompareTo(valueA.item_id);
    }

    private void ComposeCallback(ASObject response, ASObject request)
    {
        // The result is read from the response's "actionResult" field, whereas ActiveCallback
        // reads it from the whole response.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, false, true))
        {
			LabelAlert.Show(actionResult.msg, null);
            TacticsValue tacticsValue    = null;
            List<TacticsValue> formList = new List<TacticsValue>();
            ObjectHelper.SetValue(formList, response["formList"]);
            if (formList.Count > 0)
            {
                // Only the first returned tactic is used, and the instance UpdateTactics returns
                // is the one cached and sent to observers.
                tacticsValue = mGlobalModel.UpdateTactics(formList[0]);
                if (tacticsValue.is_on == 1)
                {
                    mActiveTactics = tacticsValue;
                }
                // The combine cache is extended only if it has already been built; otherwise the
                // next GetAllCombineTactics call rebuilds it from GlobalModel.
                if (mCombineTactics != null)
                {
                    mCombineTactics.Add(tacticsValue);
                }
            }
            // Sent even when formList is empty, in which case observers receive null.
            NotifyAnObserver("ComposeSucceed", tacticsValue);
        }
    }

    private void ActiveCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(actionResult, false, true))
        {
			LabelAlert.Show(actionResult.msg, null);
            // The old active tactic is switched off first so that only the newly activated one
            // keeps is_on set to 1.
            if (mActiveTactics != null)
            {
                mActiveTactics.is_on = 0;
            }
            // The activated tactic is identified by the tid from the original request (set by
            // DoActive), not from the response.
            int tid                 = (int)request["tid"];
            TacticsValue tacticsValue    = mGlobalModel.GetTacticsByTID(tid);
            tacticsValue.is_on      = 1;
            mActiveTactics          = tacticsValue;
            NotifyAnObserver("ActiveSucceed", tacticsValue);
			// Activating a tactic changes lineup hero attributes, so their cache is invalidated
			// after observers are notified.
			HeroHelper.InvalidateLineupHeroAttrbuteCache();
        }
    }

    private void StrengthenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<TacticsValue> formList = new List<TacticsValue>();
            ObjectHelper.SetValue(formList, response["formList"]);
            ASObject obj = new ASObject();
            if (formList.Count > 0)
            {
                TacticsValue tacticsValue = mGlobalModel.GetTacticsByTID(formList[0].tid);
                // Experience and level are read from the stored tactic before UpdateTactics runs,
                // so the deltas compare the pre-update state; for example, levels 2 then 4 give a
                // level delta of 2.
                int oldExp      = TacticsHelper.CalculateExperience(tacticsValue);
                int newExp      = TacticsHelper.CalculateExperience(formList[0]);
                obj["exp"]      = newExp - oldExp;
                obj["level"]    = formList[0].level - tacticsValue.level;
                mGlobalModel.UpdateTactics(formList[0]);
            }
            // When formList is empty, observers get an empty object with no exp or level keys.
            NotifyAnObserver("StrengthenSucceed", obj);
        }
    }

    private void AbsorbCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<TacticsValue> formList = new List<TacticsValue>();
            ObjectHelper.SetValue(formList, response["formList"]);
            ASObject obj = new ASObject();
            for (int i = 0; i < formList.Count; i++)
            {
                // Only the first returned tactic supplies the exp and level deltas, but every
                // entry in formList is written back to GlobalModel.
                if (i == 0)
                {
                    TacticsValue tacticsValue   = mGlobalModel.GetTacticsByTID(formList[0].tid);
                    int oldExp                  = TacticsHelper.CalculateExperience(tacticsValue);
                    int newExp                  = TacticsHelper.CalculateExperience(formList[0]);
                    obj["exp"]                  = newExp - oldExp;
                    obj["level"]                = formList[0].level - tacticsValue.level;
                }
                mGlobalModel.UpdateTactics(formList[i]);
            }
            NotifyAnObserver("AbsorbSucceed", obj);
        }
    }

    public void DoCompose(int itemID)
    {
        ASObject request            = new ASObject();
        request["fargment_id"]      = itemID;
        mSocketManager.PushMessage(31, 2, request);
    }

    public void DoActive(int tid)
    {
        ASObject request    = new ASObject();
        request["tid"]      = tid;
        mSocketManager.PushMessage(31, 3, request);
    }

    public void DoStrengthenMore(int tid)
    {
        ASObject request    = new ASObject();
        request["tid"]      = tid;
        mSocketManager.PushMessage(31, 4, request);
    }

    /// <summary>
    /// Uses subcode 10 and carries the fragment tid, count and tick, with tick defaulting to 0.
    /// </summary>
    public void DoStrengthenOnce(int tid, int fragTID, int num, int tick = 0)
    {
        ASObject request            = new ASObject();
        request["tid"]              = tid;
        request["fargment_tid"]     = fragTID;
        request["num"]              = num;
        request["tick"]             = tick;
        mSocketManager.PushMessage(31, 10, request);
    }

    public void DoAbsorb(int tid, int stid)
    {
        ASObject request    = new ASObject();
        request["tid"]      = tid;
        request["stid"]     = stid;
        mSocketManager.PushMessage(31, 5, request);
    }

    public List<TacticsValue> GetAllTactics()
    {
        if (mTactics == null)
        {
            // Copies GlobalModel's list so that sorting it does not reorder the global one;
            // mActiveTactics is refreshed only while this cache is being built.
            mTactics = new List<TacticsValue>(mGlobalModel.Tactics);
            mTactics.Sort(TacticsValueComparer.Instance);
            mActiveTactics = mGlobalModel.GetTacticsByActive();
        }
        return mTactics;
    }

    public List<TacticsValue> GetAllCombineTactics()
    {
        if (mCombineTactics == null)
        {
            mCombineTactics = new List<TacticsValue>();
            // Keeps only tactics whose combine flag is 1, preserving GlobalModel's order.
            for (int i = 0; i < mGlobalModel.Tactics.Count; i++)
            {
                if (mGlobalModel.Tactics[i].combine == 1)
                {
                    mCombineTactics.Add(mGlobalModel.Tactics[i]);
                }
            }
        }
        return mCombineTactics;
    }

    /// <summary>
    /// Builds a new list on each call from tactics with combine set to 1, excluding the target tid,
    /// that have exp above 0 or level above 1; it needs GetAllTactics to have filled mTactics.
    /// </summary>
    public ListCollection GetAbsorbTactics(int tid)
    {
        ListCollection list = new ListCollection();
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].combine == 1 &&
                mTactics[i].tid != tid)
            {
                if (mTactics[i].exp > 0 || mTactics[i].level > 1) 
                {
                    list.Add(mTactics[i]);
                }
            }
        }
        return list;
    }

    public ListCollection GetAllFragments()
    {
        if (mFragments == null)
        {
            mFragments = new ListCollection(mGlobalModel.TacticsFragmenets);
            mFragments.Sort(FragmentComparer);
            // After sorting, the fragment with the highest item_id is marked selected so that
            // GetSelectFragment has a default.
            if (mFragments.Count > 0)
            {
                TacticsFragmentValue value  = mFragments[0] as TacticsFragmentValue;
                value.selected              = true;
            }
        }
        return mFragments;
    }

    /// <summary>
    /// Scans the cached list for is_on == 1 instead of returning mActiveTactics; it returns null if
    /// none is on.
    /// </summary>
    public TacticsValue GetActiveTactics()
    {
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].is_on == 1)
            {
                return mTactics[i];
            }
        }
        return null;
    }

    public TacticsFragmentValue GetFragmentByTID(int tid)
    {
        for (int i = 0; i < mFragments.Count; i++)
        {
            TacticsFragmentValue value = mFragments[i] as TacticsFragmentValue;
            // Matches on etid, not item_id; it returns the first match, or null if none matches.
            if (value.etid == tid)
            {
                return value;
            }
        }
        return null;
    }

    public TacticsFragmentValue GetSelectFragment()
    {
        for (int i = 0; i < mFragments.Count; i++)
        {
            TacticsFragmentValue value = mFragments[i] as TacticsFragmentValue;
            if (value.selected)
            {
                return value;
            }
        }
        return null;
    }

    public TacticsValue SelectTactics
    {
        get { return mSelectTactics; }
        set { mSelectTactics = value; }
    }

    public TacticsValue ActiveTactics
    {
        get { return mActiveTactics; }
        set { mActiveTactics = value; }
    }

    /// <summary>
    /// Only the lazily built lists are dropped; mActiveTactics and mSelectTactics keep their
    /// values.
    /// </summary>
    public void Clear()
    {
        mTactics        = null;
        mCombineTactics = null;
        mFragments      = null;
    }

}
