/*
 * Bridges the awaken feature and the server. Each Do method pushes a request to a fixed module and
 * command pair on the socket. The constructor registers a callback for the same pair. Each
 * callback checks the ActionResult, parses the response into value objects and reports it to
 * observers through NotifyAnObserver with an AwakeEventType key. The dress and replace callbacks
 * also read "place" from the original request, so those requests must carry it.
 */
using System;
using System.Collections.Generic;

public class AwakeModel : Model, IModel, IAwakeModel
{
    private SocketManager mSocket;
    private List<AwakeBagValue> mListAwake;
    private int mHeroTid;

    public AwakeModel()
    {
        mSocket = SocketManager.GetInstance();
        // Each registered pair must match the pair that the matching Do method pushes. Module 2
        // commands 14 to 19 and module 3 command 36 are used here.
        mSocket.RegisterCallback(2, 14, AddAwakenHeroCallback);
        mSocket.RegisterCallback(2, 15, DressAwakenItemCallback);
        mSocket.RegisterCallback(2, 16, DoHeroAwakenCallback);
        mSocket.RegisterCallback(2, 17, WashAwakenSkillCallback);
        mSocket.RegisterCallback(2, 18, ReplaceAwakenSkillCallback);
        // Command 19, pushed by DoBuyDressAwakenItem, shares the dress callback, so buying and
        // dressing report results in the same way.
        mSocket.RegisterCallback(2, 19, DressAwakenItemCallback);
        mSocket.RegisterCallback(3, 36, MeltingAwakenItemCallback);
    }

    public int HeroTid
    {
        set { this.mHeroTid = value; }
        get { return this.mHeroTid; }
    }

    private void MeltingAwakenItemCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result))
        {
            // On success the returned resource list is shown directly in a reward popup. No
            // observer is notified.
            List<ResourceValue> list = ObjectHelper.Get<List<ResourceValue>>(response["list"]);
            RewardPopup.Show(list, null);
        }
    }

    public void DoMeltingAwakenItemRequest(ASObject obj)
    {
        mSocket.PushMessage(3, 36, obj);
    }

    private void AddAwakenHeroCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result))
        {
            AwakeVO vo = ObjectHelper.Get<AwakeVO>(response);
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, vo);
        }
    }

    public void DoAddAwakenHeroRequest(ASObject obj)
    {
        mSocket.PushMessage(2, 14, obj);
    }

    private void DressAwakenItemCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result))
        {
            AwakeVO vo = ObjectHelper.Get<AwakeVO>(response);
            // The 1-based place from the request selects which of the four equipped slots to
            // describe. For example, place 2 reads awaken_equip2.
            int place = (int)request["place"];
            string desc = string.Empty;
            XmlHeroAwakenDirect directVO = new XmlHeroAwakenDirect();
            switch (place)
            {
                case 1:
                    directVO = XmlModel.Get<XmlHeroAwakenDirect>(vo.heroinfo.awaken_equip.awaken_equip1);
                    break;
                case 2:
                    directVO = XmlModel.Get<XmlHeroAwakenDirect>(vo.heroinfo.awaken_equip.awaken_equip2);
                    break;
                case 3:
                    directVO = XmlModel.Get<XmlHeroAwakenDirect>(vo.heroinfo.awaken_equip.awaken_equip3);
                    break;
                case 4:
                    directVO = XmlModel.Get<XmlHeroAwakenDirect>(vo.heroinfo.awaken_equip.awaken_equip4);
                    break;
            }
            // add_attribute holds entries separated by '|', each as "attributeId,amount". Each
            // entry becomes one line of text. An attribute with num_type 1 shows the plain amount,
            // and any other type adds a percent sign, for example "+50" or "+10%".
            string[] valueVO = directVO.add_attribute.Split('|');
            for (int i = 0; i < valueVO.Length; i++)
            {
                string[] temp = valueVO[i].Split(',');
                XmlNumericBaseCell pro = XmlModel.Get<XmlNumericBaseCell>(int.Parse(temp[0]));
                float count = float.Parse(temp[1]);
                string str = pro.num_type == 1 ? count.ToString() : count + "%";
                desc += pro.display +" +" + str + "\n";
            }
            // Hero info is sent before the attribute text, so observers refresh the hero before
            // showing the result.
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, vo);
            NotifyAnObserver(AwakeEventType.DRESS_AWAKEN_ITEM_RESULT, desc);
        }
    }

    public void DoDressAwakenItemRequest(ASObject obj)
    {
        mSocket.PushMessage(2, 15, obj);
    }

    private void DoHeroAwakenCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result))
        {
            AwakeVO vo = ObjectHelper.Get<AwakeVO>(response);
            NotifyAnObserver(AwakeEventType.HERO_AWAKEN_RESULT, vo);
        }
    }

    public void DoHeroAwakenRequest(ASObject obj)
    {
        mSocket.PushMessage(2, 16, obj);
    }

    private void WashAwakenSkillCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, true, true))
        {
            AwakeVO vo = ObjectHelper.Get<AwakeVO>(response);
            int place = (int)request["place"];
            // place is 1-based and the wash list is 0-based. For example, place 2 reads index 1.
            AwakenSkillVO wv = vo.heroinfo.awaken_wash_skill[place - 1];
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, vo);
            NotifyAnObserver(AwakeEventType.WASH_AWAKEN_SKILL_RESULT, wv);
        }
    }

    public void DoWashAwakenSkillRequest(ASObject obj)
    {
        mSocket.PushMessage(2, 17, obj);
    }

    private void ReplaceAwakenSkillCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result))
        {
            AwakeVO vo = ObjectHelper.Get<AwakeVO>(response);
            int place = (int)request["place"];
            AwakenSkillVO wv = vo.heroinfo.awaken_skill[place - 1];
            // The slot number is written onto the skill record so that observers of the replace
            // result know which slot changed.
            wv.place = place;
            NotifyAnObserver(AwakeEventType.AWAKE_HERO_INFO, vo);
            NotifyAnObserver(AwakeEventType.REPLACE_AWAKEN_SKILL_RESULT, wv);
        }
    }

    public void DoReplaceAwakenSkillRequest(ASObject obj)
    {
        mSocket.PushMessage(2, 18, obj);
    }

    public void DoBuyDressAwakenItem(ASObject obj)
    {
        mSocket.PushMessage(2, 19, obj);
    }

}
