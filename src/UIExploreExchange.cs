/*
 * Quantity dialog for exchanging one shop item. CommitData sets the item name, resets the amount
 * to 1 and computes the largest allowed amount. The buttons step the amount, and Confirm sends
 * DoExchange with the entered count before hiding the dialog.
 */
using UnityEngine;

public class UIExploreExchange : UIScriptBehaviour
{
	private UILabel mName;
	private UIInput mInput;

	private int mMax;

	private ExploreModel mModel;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<ExploreModel>();

		mName = UnityHelper.GetLabel(transform, "Form/Name");
		mInput = UnityHelper.Get<UIInput>(transform, "Form/Input");
		UIButton reduce = UnityHelper.GetButton(transform, "Form/Reduce");
		UIButton reduce10 = UnityHelper.GetButton(transform, "Form/Reduce10");
		UIButton increase = UnityHelper.GetButton(transform, "Form/Increase");
		UIButton increase10 = UnityHelper.GetButton(transform, "Form/Increase10");
		UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
		UIButton cancel = UnityHelper.GetButton(transform, "Cancel");
		UIButton close = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(mInput.onChange, OnChange);
		EventDelegate.Add(reduce.onClick, OnReduce);
		EventDelegate.Add(reduce10.onClick, OnReduce10);
		EventDelegate.Add(increase.onClick, OnIncrease);
		EventDelegate.Add(increase10.onClick, OnIncrease10);
		EventDelegate.Add(confirm.onClick, OnConfirm);
		EventDelegate.Add(cancel.onClick, OnCancel);
		EventDelegate.Add(close.onClick, OnClose);

		base.Start();
	}

	protected override void CommitData()
	{
		XmlExploreShop xml = mData as XmlExploreShop;
		if (xml != null)
		{
			mName.text = xml.name;
			mInput.value = "1";
			if (xml.exchange_cost != 0)
			{
				// The upper bound is what the balance covers, at least 1 and at most 10. For
				// example, 35 paper at cost 10 gives 3, and 5 paper gives 1. Items with no paper
				// cost are bounded by the user's gold instead.
				mMax = Mathf.Min(Mathf.Max(mModel.Paper / xml.exchange_cost, 1), 10);
			}
			else
			{
				mMax = Mathf.Min(Mathf.Max(GlobalModel.GetUser().gold / xml.exchange_costyb, 1), 10);
			}
		}
	}

	private void OnChange()
	{
		int value = 0;
		// Unparsable text leaves value at 0, which the clamp turns into 1. For example, 25 with
		// mMax 3 becomes 3.
		int.TryParse(mInput.value, out value);
		mInput.value = Mathf.Max(Mathf.Min(value, mMax), 1).ToString();
	}

	private void OnReduce()
	{
		// int.Parse throws if the field does not hold a whole number.
		int value = int.Parse(mInput.value);
		value -= 1;
		mInput.value = value.ToString();
	}

	private void OnReduce10()
	{
		int value = int.Parse(mInput.value);
		value -= 10;
		mInput.value = value.ToString();
	}

	private void OnIncrease()
	{
		int value = int.Parse(mInput.value);
		value += 1;
		mInput.value = value.ToString();
	}

	private void OnIncrease10()
	{
		int value = int.Parse(mInput.value);
		value += 10;
		mInput.value = value.ToString();
	}

	private void OnConfirm()
	{
		XmlExploreShop xml = mData as XmlExploreShop;
		// Sends the entered amount; ExploreModel.ExchangeCallback handles the reply, lowering
		// paper and showing the rewards.
		int num = int.Parse(mInput.value);
		mModel.DoExchange(xml.id, num);

		OnClose();
	}

	private void OnCancel()
	{
		OnClose();
	}

	private void OnClose()
	{
		gameObject.SetActive(false);
	}
}
