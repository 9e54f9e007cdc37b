/*
 * Quantity dialog for using tactics fragments. CommitData shows the owned count and name, resets
 * the input to 1 and stores the count as the maximum. The step buttons add or subtract 1 or 10
 * from the parsed input text. Confirm sends "use_fragment" with the parsed number through
 * onTrigger and hides the dialog. Cancel and Close only hide it, so the same object can be shown
 * again with new data.
 */
using UnityEngine;

public class UITacticsUseFragmentPopup : UIScriptBehaviour
{
	private UILabel mNumber;
	
	private UILabel mName;
	
	private UIInput mInput;
	
	private int mMax;
	
	protected override void Start()
	{
		mNumber = UnityHelper.GetLabel(transform, "Form/Number");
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
		TacticsFragmentValue value = mData as TacticsFragmentValue;
		
		if (value != null)
		{
			XmlFormationFragment xml = XmlModel.Get<XmlFormationFragment>(value.item_id);
			
			mNumber.text = "共擁有 [ffff00]" + value.num + "[-] 個";
			mName.text = xml.name;
			mInput.value = "1";
			// mMax is the upper bound OnChange clamps against.
			mMax = value.num;
		}
	}
	
	/// <summary>
	/// Clamps typed input to the range 1 to mMax. With mMax 5, typing 9 becomes 5 and typing 0
	/// becomes 1. Text that does not parse leaves number at 0, which also becomes 1.
	/// </summary>
	private void OnChange()
	{
		int number = 0;
		int.TryParse(mInput.value, out number);
		
		mInput.value = Mathf.Max(Mathf.Min(number, mMax), 1).ToString();
	}
	
	private void OnReduce()
	{
		// The steps parse the current text directly and write the result back as text.
		int number = int.Parse(mInput.value);
		number = number - 1;
		
		mInput.value = number.ToString();
	}
	
	private void OnReduce10()
	{
		int number = int.Parse(mInput.value);
		number = number - 10;
		
		mInput.value = number.ToString();
	}
	
	private void OnIncrease()
	{
		int number = int.Parse(mInput.value);
		number = number + 1;
		
		mInput.value = number.ToString();
	}
	
	private void OnIncrease10()
	{
		int number = int.Parse(mInput.value);
		number = number + 10;
		
		mInput.value = number.ToString();
	}
	
	private void OnConfirm()
	{
		// The number sent is whatever the input text parses to at the time of the click.
		int number = int.Parse(mInput.value);
		
		if (onTrigger != null)
		{
			onTrigger("use_fragment", number);
		}
		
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
