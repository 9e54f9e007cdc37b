/*
 * Wraps the shop's two socket requests. DoInitialize and DoBuyShopGoods push messages, and their
 * replies arrive in InitCallback and BuyShopGoodsCallback through the codes registered in the
 * constructor. A successful init reply replaces mData, rebuilds and sorts the goods collection and
 * notifies InitSucceed. A successful buy shows the rewards and lowers the bought item's stock, and
 * when that stock reaches zero the model requests init again for the selected activity.
 */
using System.Collections.Generic;
using UnityEngine;

public class SundriesShopModel : Model,IModel,ISundriesShopModel
{
    SocketManager   mSocket;
	SundriesShopValue   mData;
	ListCollection mSundriessShopGoodsListCollection;

	/// <summary>
	/// Holds the id from the latest DoBuyShopGoods call; the buy reply matches items against this
	/// id.
	/// </summary>
	int buyId;

	public SundriesShopModel()
	{
		mSocket = SocketManager.GetInstance();
		mSocket.RegisterCallback(24,30, InitCallback,true);
		mSocket.RegisterCallback(24,31, BuyShopGoodsCallback,true);

	}

	private void InitCallback(ASObject response,ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			mData = ObjectHelper.Get<SundriesShopValue>(response);
		    UpdateSundriessShopListCollection();
			NotifyAnObserver("InitSucceed",mData);
		}
	}

	private void BuyShopGoodsCallback(ASObject response,ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			var rewards = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);
		    // The bought quantity comes from the request that was sent, not from the response.
		    int num=(int)request["num"];
		    RewardPopup.Show(rewards);
			UpdateShopGoodsState(num);
		}
	}
	/// <summary>
	/// 購買列表更新
	/// </summary>
	/// <param name="num">Number.</param>
	private void UpdateShopGoodsState(int num)
	{
		for(int i=0;i<mSundriessShopGoodsListCollection.Count;i++)
		{
			SundriesShopItemValue item=mSundriessShopGoodsListCollection[i] as SundriesShopItemValue;
			if(item.id==buyId)
			{
				// e.g. hnum 1 and num 1 leave 0, which triggers a fresh init request.
				item.hnum-=num;
				mSundriessShopGoodsListCollection.UpdateItem(item);
				if(item.hnum<=0)
				{
					MoreActivityModel model=ModelManager.GetModel<MoreActivityModel>() as MoreActivityModel;
					ASObject obj=new ASObject();
					obj["activity_id"]=model.selectID; 
					DoInitialize(obj);
				}
			}

		}
	}
	/// <summary>
	/// 构造商品列表对象
	/// </summary>
	private void UpdateSundriessShopListCollection()  
	{
		// A new collection is built each time. The old one is emptied first, so anything still
		// holding it sees no items.
		if(null!=mSundriessShopGoodsListCollection)
		{
		   mSundriessShopGoodsListCollection.Clear();
		   mSundriessShopGoodsListCollection=null;
		}
		mSundriessShopGoodsListCollection=new ListCollection();

		for (int i = 0; i < mData.listInfo.Count; i++)
		{
            mSundriessShopGoodsListCollection.Add(mData.listInfo[i]);
		}
		// The list is sorted before InitSucceed is notified, so listeners get the final order.
		mSundriessShopGoodsListCollection.Sort(SundriesShopItemValueComparer.Instance);
	} 

	public void DoInitialize(ASObject  obj)
	{
		mSocket.PushMessage(24, 30, obj);
	}

	public void DoBuyShopGoods(ASObject  obj)
	{
		buyId=(int)obj["id"];
		mSocket.PushMessage(24, 31, obj);
	}

	public ListCollection SundriessShopGoodsListCollection
	{
		get { return mSundriessShopGoodsListCollection; }
	}

	public SundriesShopValue Data
	{
		get { return mData; }
	}


}
