/*
 * Runs a quantity picker popup for buying one shop item and shows the gold price and how many of
 * the item the player owns. The Data setter only stores the goods and sets a dirty flag. The next
 * Update calls CommitData, which fills the labels. The +/- buttons and typed input change the
 * quantity, and each change calls ChangeGoldNum to recompute the price. In the escalating-price
 * case, ChangeGoldNum may lower the quantity to what the player's gold covers. Yes raises
 * "Confirm_buy_goods" with the shop id and quantity through eventHandler, then closes the popup,
 * which resets the quantity to 1.
 */
using UnityEngine;

public class ShopBuyWin : MonoBehaviour
{
    public TypeEventHandler eventHandler;
    private UIButton mCloseBtn;
    private UILabel mHasNum;
    private UISprite mCanvas;
    private UILabel mCenterLabel;
    private UIInput mInput;
    private UIButton mMinusBtn;
    private UIButton mAddBtn;
    private UIButton mMinusTenBtn;
    private UIButton mAddTenBtn;
    private UILabel mGoldNum;
    private UIButton mYesBtn;
    private UIButton mNoBtn;
    private XmlItemShop mItemShop;
    private UILabel mInfoLabel;

    void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mHasNum = UnityHelper.GetLabel(mCanvas, "HasNum");
		mCenterLabel = UnityHelper.GetLabel(mCanvas, "CenterLabel");
        // The input and the four step buttons sit under the InputMenu child, while the other
        // widgets are looked up directly under Canvas or this transform.
        Transform transform1 = UnityHelper.Get<Transform>(mCanvas, "InputMenu");
        mInput = UnityHelper.Get<UIInput>(transform1, "Input");
		mInput.value = "1";
        mMinusBtn = UnityHelper.GetButton(transform1, "MinusBtn");
        mAddBtn = UnityHelper.GetButton(transform1, "AddBtn");
        mMinusTenBtn = UnityHelper.GetButton(transform1, "MinusTenBtn");
        mAddTenBtn = UnityHelper.GetButton(transform1, "AddTenBtn");
        
        mGoldNum = UnityHelper.GetLabel(mCanvas, "GoldNum");
        mYesBtn = UnityHelper.GetButton(transform, "YesBtn");
        mNoBtn = UnityHelper.GetButton(transform, "NoBtn");
        mInfoLabel = UnityHelper.GetLabel(mCanvas, "InfoLabel");
        mInfoLabel.text = "此商品金判價格會隨著購買次數遞增";
        // The info label stays hidden unless CommitData finds an escalating price.
        mInfoLabel.gameObject.SetActive(false);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        EventDelegate.Add(mMinusBtn.onClick, OnMinus);
        EventDelegate.Add(mAddBtn.onClick, OnAdd);
        EventDelegate.Add(mMinusTenBtn.onClick, OnMinusTen);
        EventDelegate.Add(mAddTenBtn.onClick, OnAddTen);
        EventDelegate.Add(mYesBtn.onClick, OnYes);
        EventDelegate.Add(mNoBtn.onClick, OnNo);
        EventDelegate.Add(mInput.onChange, OnInput);
    }

    /// <summary>
    /// Deferring the refresh to Update lets Data be set before Start has run, because Start always
    /// runs before the first Update, so the widget references are ready.
    /// </summary>
    private bool mInvalidData;
    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    private void CommitData()
    {
        if (null != mData)
        {
            ShopGoodsValue goods = mData as ShopGoodsValue;
            mItemShop = XmlModel.Get<XmlItemShop>(goods.shopid);
            // need_cost_change is read as "flag,step,cap". With flag 1, buying unit i costs
            // gold_cost + i*step, capped at cap. Here i counts from proc_count, the number already
            // bought. Example: gold_cost 10, step 5, cap 30, proc_count 2, quantity 3 gives 20 +
            // 25 + 30 = 75.
            string[] change = mItemShop.need_cost_change.Split(',');
            if (int.Parse(change[0]) == 1)
            {
                int total = 0;
                for (int i = goods.proc_count; i < int.Parse(mInput.value) + goods.proc_count; i++)
                {
                    int num = mItemShop.gold_cost + i * int.Parse(change[1]);
                    total += num > int.Parse(change[2]) ? int.Parse(change[2]) : num;
                }
                mGoldNum.text = total.ToString();
                mInfoLabel.gameObject.SetActive(true);
            }
            else
            {
                // In this flat-price case the quantity is not checked against the player's gold
                // here; only ChangeGoldNum does that.
                mGoldNum.text = (mItemShop.gold_cost * int.Parse(mInput.value)).ToString();
                mInfoLabel.gameObject.SetActive(false);
            }
            mCenterLabel.text = mItemShop.name;

            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            // goods_show is read as "type,id". Type 6 takes the num of the GlobalModel entry with
            // that id. Type 7 counts the heroes whose hero_id matches. Any other type shows 0.
            string[] goods_show = mItemShop.goods_show.Split(',');
            int num1 = 0;
            switch (int.Parse(goods_show[0]))
            {
                case 6:
                    if (null != model.GetDirectByID(int.Parse(goods_show[1])))
                    {
                        num1 = model.GetDirectByID(int.Parse(goods_show[1])).num;
                    }
                    break;
                case 7:
                    for (int i = 0; i < model.Heroes.Count; i++)
                    {
                        if (model.Heroes[i].hero_id == int.Parse(goods_show[1]))
                        {
                            ++num1;
                        }
                    }
                    break;
            }
            // The [ffff00]…[-] markup makes the label draw the count in yellow.
            mHasNum.text = "共擁有[ffff00] " + num1 + "[-] 個";
        }
    }

    private object mData;
    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    void OnClose()
    {
		// Resetting the input here means every later open starts at quantity 1.
		mInput.value="1";
        gameObject.SetActive(false);
    }
    void OnMinus()
    {
        // The quantity never goes below 0. The add buttons have no upper cap here; a cap applies
        // only through ChangeGoldNum or OnInput.
        if(int.Parse(mInput.value)>0)
            mInput.value=(int.Parse(mInput.value)-1).ToString();
        else
            mInput.value="0";

        ChangeGoldNum();
    }
    void OnAdd()
    {
        mInput.value=(int.Parse(mInput.value)+1).ToString();
        ChangeGoldNum();
    }
    void OnMinusTen()
    {
        // A step of ten that would reach zero or below sets the quantity to 0, so 7 becomes 0
        // rather than -3.
        if(int.Parse(mInput.value)-10>0)
            mInput.value=(int.Parse(mInput.value)-10).ToString();
        else
            mInput.value="0";
        ChangeGoldNum();
    }
    void OnAddTen()
    {
        mInput.value=(int.Parse(mInput.value)+10).ToString();
        ChangeGoldNum();
    }
    void OnYes()
    {
        AudioManager.PlayButtonSound();
        ShopGoodsValue goods = mData as ShopGoodsValue;
        ASObject value = new ASObject();
        value["shopid"] = goods.shopid;
        // The quantity sent is whatever the input holds at confirm time, after any lowering by
        // ChangeGoldNum or OnInput.
        value["num"] = int.Parse(mInput.value);
		eventHandler.Invoke("Confirm_buy_goods", value);
        OnClose();
    }

    void OnNo()
    {
        AudioManager.PlayButtonSound();
        OnClose();
    }

    void OnInput()
    {
        int num = 0;
        // When the text does not parse, TryParse leaves num at 0, so empty or non-numeric input
        // becomes "0".
        int.TryParse(mInput.value, out num);
        num = Mathf.Max(num, 0);
        // Items with a purchase limit are capped at bproc, which the controller lowers after each
        // purchase. Items without a limit are capped at 99.
        if (mItemShop.times_limit_every > 0)
        {
            ShopGoodsValue goods = mData as ShopGoodsValue;
            num = Mathf.Min(num, goods.bproc);
            mInput.value = num.ToString();
        }
        else
        {
            num = Mathf.Min(num, 99);
            mInput.value = num.ToString();
        }
        ChangeGoldNum();
    }
    
    void ChangeGoldNum()
    {
        ShopGoodsValue goods = mData as ShopGoodsValue;
        string[] change = mItemShop.need_cost_change.Split(',');
        if (int.Parse(change[0]) == 1)
        {
            int total = 0;
            // The loop bound re-reads the input every pass, so lowering the input inside the loop
            // also ends it.
            for (int i = goods.proc_count; i < int.Parse(mInput.value) + goods.proc_count; i++)
            {
                int num = mItemShop.gold_cost + i * int.Parse(change[1]);
                total += num > int.Parse(change[2]) ? int.Parse(change[2]) : num;
                // When the running total reaches the player's gold, the input is lowered to the
                // units counted before index i, and the cost of unit i is taken off the total.
                if (total >= GlobalModel.GetUser().gold)
                {
                    mInput.value = (i - goods.proc_count).ToString();
                    total -= num > int.Parse(change[2]) ? int.Parse(change[2]) : num;
                    break;
                }
            }
            
            mGoldNum.text = total.ToString();
        }
        else 
        {
            int totalInt = 0;
            // Adding gold_cost per unit until the sum passes the player's gold sets the quantity
            // to i - proc_count. That also ends the loop. Example: cost 10, gold 25, quantity 5,
            // proc_count 0. The sum reaches 30 at i=2, so the quantity becomes 2.
            for(int i=goods.proc_count;i< int.Parse(mInput.value) + goods.proc_count;i++)
            {
                totalInt += mItemShop.gold_cost;
                if (totalInt > GlobalModel.GetUser().gold)
                {
                    mInput.value=(i-goods.proc_count).ToString();
                }
            }
            mGoldNum.text = totalInt.ToString();
            // This replaces the overshooting sum with the price of the lowered quantity. In the
            // example above the label first reads 30, then 2*10 = 20 < 25 sets it to "20".
            if (mItemShop.gold_cost*int.Parse(mInput.value)<GlobalModel.GetUser().gold)
                mGoldNum.text = (mItemShop.gold_cost * int.Parse(mInput.value)).ToString();
        }
    }
}
