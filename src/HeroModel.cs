/*
 * Sends companion requests to the server and keeps three lazily built, sorted views of
 * GlobalModel's data: companions, fragments and sellable companions. Each Do method pushes a
 * message under a group and command pair that the constructor registered a callback for; for
 * example, DoRelive pushes (2, 9) and ReliveCallback handles the reply. On success a callback
 * patches or drops the cached lists, so the next Get call rebuilds them. It then notifies
 * observers such as HeroController by name. Clear empties and drops all three caches.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroModel : Model
{
    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;

    private ListCollection mHeroCollection;
    private ListCollection mHeroDebrisCollection;

    private ListCollection mHeroSellCollection;

    public HeroModel()
    {
        this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // GlobalModel reports single-hero changes here, and the cached companion list is patched
        // for that htid.
        this.mGlobalModel.AddObserver("UpdateHero", this.OnUpdateHero);

        this.mSocketManager = SocketManager.GetInstance();
        this.mSocketManager.RegisterCallback(2, 3, this.CombineCallback);
        this.mSocketManager.RegisterCallback(2, 9, this.ReliveCallback);
        this.mSocketManager.RegisterCallback(2, 10, this.StrengthenCallback);
        this.mSocketManager.RegisterCallback(3, 5, this.SellHeroCallback);
        this.mSocketManager.RegisterCallback(3, 8, this.ExpandHeroCallback);
    }

    private void OnUpdateHero(object data)
    {
        HeroValue valueTemp = data as HeroValue;
        this.UpdateHero(valueTemp.htid);
    }

    private void CombineCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]) == true)
        {
            // Combining uses up fragments and adds a companion, so the fragment, companion and sell
            // caches are dropped. The next Get call rebuilds them from GlobalModel.
            this.mHeroDebrisCollection = null;
            this.mHeroCollection = null;
            this.mHeroSellCollection = null;

            this.NotifyAnObserver("ComposeSucceed", null);
        }
    }

    private void ReliveCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]) == true)
        {
            // The hero returned by GlobalModel.UpdateHero, not the parsed copy, goes into the
            // cached list and the notification.
            HeroValue hero = ObjectHelper.Get<HeroValue>(response["heroinfo"]);
            hero = this.mGlobalModel.UpdateHero(hero);

            if (this.mHeroCollection != null)
            {
                this.mHeroCollection.UpdateItem(hero);
            }

            this.NotifyAnObserver("ReliveSucceed", hero);
        }
    }

    private void StrengthenCallback(ASObject response, ASObject request)
    {
        // Both strengthen requests share this reply. The request's stype, 1 from DoStrengthen and
        // 2 from DoSoulStrengthen, is read back and sent to observers as "type" along with the
        // updated hero. The companion cache is dropped so GetAllHero re-sorts. On failure the
        // server message is shown and observers are not notified.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            int type = (int)request["stype"];

            ASObject value = new ASObject();

            HeroValue hero = ObjectHelper.Get<HeroValue>(response["heroinfo"]);
            hero = this.mGlobalModel.UpdateHero(hero);
            this.mHeroCollection = null;

            value["hero"] = hero;
            value["type"] = type;
            this.NotifyAnObserver("StrengthenSucceed", value);
        }
        else
        {
            LabelAlert.Show(result.msg);
        }
    }

    private void SellHeroCallback(ASObject response, ASObject request)
    { 
        // Only replies to requests whose bid is 7, the value DoSellHero sends, are handled.
        int bid = (int)request["bid"];             
        if (bid != 7)
        {
            return;
        }

        if (ActionResult.Check(response) == true)
        {
            string istr = (string)request["istr"];
            if(bid == 7)
            {
                // istr has the "htid:num|" layout that HeroController.OnSellHero builds, so the
                // last split piece is the empty text after the trailing bar and is skipped. For
                // example, "101:1|205:2|" yields htids 101 and 205. Each htid is then checked
                // again in both the companion cache and the sell cache.
                string[] array = istr.Split('|');
                for (int i = 0; i < array.Length - 1; i++)
                {
                    string[] temp = array[i].Split(':');
                    int tid = int.Parse(temp[0]);

                    this.UpdateHero(tid);
                    this.UpdateHeroForSell(tid);
                }

                this.NotifyAnObserver("SellSucceed", null);
            }           
        }
    }

    private void ExpandHeroCallback(ASObject response, ASObject request)
    {
        int bid = (int)request["bid"];
        if (bid != 7)
        {
            return;
        }

        if (ActionResult.Check(response) == true)
        {
            // The local cap grows by 5, matching the five slots priced in
            // HeroController.OnClickExpand; observers then refresh the capacity label.
            this.mGlobalModel.User.max_hero += 5;
            this.NotifyAnObserver("ExpandSucceed", null);
        }
    }

    /// <summary>
    /// Walks backward so that removing an entry does not skip the next one. Each entry with this
    /// htid is removed when its num is 0 and refreshed otherwise. A null cache has not been built
    /// yet, so there is nothing to patch.
    /// </summary>
    private void UpdateHero(int tid)
    {
        if (this.mHeroCollection == null)
        {
            return;
        }
        for (int i = this.mHeroCollection.Count - 1; i >= 0; i--)
        {
            HeroValue item = this.mHeroCollection[i] as HeroValue;
            if (item.htid == tid)
            {
                if (item.num == 0)
                {
                    this.mHeroCollection.Remove(item);
                }
                else
                {
                    this.mHeroCollection.UpdateItem(item);
                }
            }
        }
    }

    /// <summary>
    /// Same backward walk as UpdateHero, over the sell cache, matching on the wrapped hero's htid.
    /// </summary>
    private void UpdateHeroForSell(int tid)
    {
        if (this.mHeroSellCollection == null)
        {
            return;
        }
        for (int i = this.mHeroSellCollection.Count - 1; i >= 0; i--)
        {
            HeroCheckValue item = this.mHeroSellCollection[i] as HeroCheckValue;
            if (item.hero.htid == tid)
            {
                if (item.hero.num == 0)
                {
                    this.mHeroSellCollection.Remove(item);
                }
                else
                {
                    this.mHeroSellCollection.UpdateItem(item);
                }
            }
        }
    }

    #region 请求接口

    /// <summary>
    /// 合并碎片
    /// </summary>
    /// <param name="tid">碎片ID</param>
    public void DoCombineHero(int tid)
    {
        ASObject value = new ASObject();
        value["etid"] = tid;
        this.mSocketManager.PushMessage(2, 3, value);
    }

    /// <summary>
    /// 复活夥伴
    /// </summary>
    /// <param name="tid">Htid 英雄模板ID</param>
    public void DoRelive(int tid)
    {
        ASObject data = new ASObject();
        data["htid"] = tid;
        this.mSocketManager.PushMessage(2, 9, data);
    }

    /// <summary>
    /// 强化夥伴
    /// </summary>
    /// <param name="tid">Htid 英雄模板ID</param>
    /// <param name="istr">被吞噬的Htid string格式</param>
    public void DoStrengthen(int tid, string istr)
    {
        ASObject data = new ASObject();
        data["htid"] = tid;
        data["stype"] = 1;
        data["istr"] = istr;
        this.mSocketManager.PushMessage(2, 10, data);
    }


    /// <summary>
    /// 强化魂魄
    /// </summary>
    /// <param name="tid">Htid 英雄模板ID</param>
    /// <param name="count">强化级数</param>
    public void DoSoulStrengthen(int tid, int count, int force = 0)
    {
        ASObject data = new ASObject();
        data["htid"] = tid;
        data["stype"] = 2;
        data["num"] = count;
        data["force"] = force;
        this.mSocketManager.PushMessage(2, 10, data);
    }

    /// <summary>
    /// 出售夥伴
    /// </summary>
    /// <param name="istr">出售列表，格式 htid:数量|</param>
    public void DoSellHero(string istr)
    {
        ASObject data = new ASObject();
        data["bid"] = 7;
        data["istr"] = istr;
        this.mSocketManager.PushMessage(3, 5, data);
    }

    public void DoExpandHero()
    {
        ASObject data = new ASObject();
        data["bid"] = 7;
        this.mSocketManager.PushMessage(3, 8, data);
    }

    #endregion

    /// <summary>
    /// Built once from GlobalModel.Heroes and sorted with HeroComparer. Later calls return the same
    /// collection until a callback or Clear sets it to null.
    /// </summary>
    public ListCollection GetAllHero()
    {
        if (this.mHeroCollection == null)
        {
            List<HeroValue> list = this.mGlobalModel.Heroes;
            this.mHeroCollection = new ListCollection(list);
            this.mHeroCollection.Sort(HeroComparer.Instance);
        }
        return this.mHeroCollection;
    }

    public ListCollection GetAllDebris()
    {
        if (this.mHeroDebrisCollection == null)
        {
            List<HeroDebrisValue> list = this.mGlobalModel.HeroDebris;
            this.mHeroDebrisCollection = new ListCollection(list);
            this.mHeroDebrisCollection.Sort(HeroDebrisComparer.Instance);
        }
        return this.mHeroDebrisCollection;
    }

    /// <summary>
    /// The first call sorts the backup heroes and wraps each one with quality at most 4 and
    /// sell_able 1 in an unselected HeroCheckValue. Later calls reuse the cache, remove heroes
    /// whose num has dropped to 0 and clear every selection, so each sell popup starts with nothing
    /// chosen.
    /// </summary>
    public ListCollection GetAllHeroForSell()
    {
        if (this.mHeroSellCollection == null)
        {
            List<HeroValue> list = this.mGlobalModel.GetBackupHeroes();
            list.Sort(HeroValueComparer.Instance);
            this.mHeroSellCollection = new ListCollection();
            for (int i = 0; i < list.Count; i++)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(list[i].hero_id);

                if (xmlHero.quality <= 4 && xmlHero.sell_able == 1)
                {
                    HeroCheckValue check = new HeroCheckValue();
                    check.hero = list[i];
                    check.isSelected = false;
                    this.mHeroSellCollection.Add(check);
                }
            }
        }
        else
        {
            for (int i = this.mHeroSellCollection.Count - 1; i >= 0; i--)
            {
                HeroCheckValue checkValue = this.mHeroSellCollection[i] as HeroCheckValue;
                if (checkValue.hero.num == 0)
                {
                    this.mHeroSellCollection.RemoveAt(i);
                }
                else
                {
                    checkValue.isSelected = false;
                }
            }
        }
        return this.mHeroSellCollection;
    }

    /// <summary>
    /// HeroController.OnDestroy calls this; afterwards every Get call rebuilds its list.
    /// </summary>
    public void Clear()
    {
        if (this.mHeroCollection != null)
        {
            this.mHeroCollection.Clear();
            this.mHeroCollection = null;
        }

        if (this.mHeroDebrisCollection != null)
        {
            this.mHeroDebrisCollection.Clear();
            this.mHeroDebrisCollection = null;
        }

        if (this.mHeroSellCollection != null)
        {
            this.mHeroSellCollection.Clear();
            this.mHeroSellCollection = null;
        }
    }
}
