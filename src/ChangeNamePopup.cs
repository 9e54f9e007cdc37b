/*
 * Lets the player type a new name and submit it through LoginModel. Start shows how many of the
 * direct entry with id 12092 the user holds, or 0 if there is none. It then subscribes to the
 * model's ChangeNameSucceed notice and wires the buttons. Confirm rejects empty input with a
 * message and otherwise calls DoChangeName. The popup closes itself only when the success notice
 * arrives, after showing an alert. Closing removes the observer before destroying the object, so
 * the model keeps no callback into a destroyed popup.
 */
using UnityEngine;

public class ChangeNamePopup : MonoBehaviour
{
	private UIInput mInput;

	private UILabel mHaveItem;

	private LoginModel mModel;

	void Start()
	{
		mInput = UnityHelper.Get<UIInput>(this.transform, "Input");
		mHaveItem = UnityHelper.GetLabel(transform, "Have");

		GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();


		DirectValue direct = globalModel.GetDirectByID(12092);
		int num = direct == null?0:direct.num;
		mHaveItem.text = "[000000]當前擁有([008800]" + num + "[-])張改名符[-]";
		mModel = ModelManager.GetModel<LoginModel>();
		mModel.AddObserver("ChangeNameSucceed", OnChangeSucceed);
		
		UIButton random = UnityHelper.GetButton(transform, "Random");
		UIButton cancel = UnityHelper.GetButton(transform, "Cancel");
		UIButton comfirm = UnityHelper.GetButton(transform, "Confirm");
		UIButton exit = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(random.onClick, OnClickRandom);
		EventDelegate.Add(cancel.onClick, OnClickCancel);
		EventDelegate.Add(comfirm.onClick, OnClickConfirm);
		EventDelegate.Add(exit.onClick, OnClickCancel);
	}



	private void OnChangeSucceed(object data)
	{
		Alert.Show("修改名字成功", string.Empty, 1u);
		OnClickCancel();
	}

	private void OnClickRandom()
	{
		UserValue user = GlobalModel.GetUser();
		// A sex value of 1 picks a male name; any other value picks a female name.
		if (user.sex == 1)
		{
			mInput.value = RandomName.GetMaleName();
		}
		else
		{
			mInput.value = RandomName.GetFemaleName();
		}
	}

	private void OnClickCancel()
	{
		mModel.RemoveObserver("ChangeNameSucceed", OnChangeSucceed);
		Destroy(this.gameObject);
	}
	
	private void OnClickConfirm()
	{
		string str = mInput.value;
		// Empty or null input stops here, so no request is sent to the model.
		if(str == null || str == string.Empty)
		{
			LabelAlert.Show("請主人輸入新暱稱");
			return;
		}

		LoginModel loginModel = ModelManager.GetModel<LoginModel>();
		loginModel.DoChangeName(str);
	}



	/// <summary>
	/// There is no static instance, so each call creates and adds another popup.
	/// </summary>
	public static void Show()
	{
		GameObject tmp = AssetManager.LoadAtControls("ChangeNamePopup");
		GameObject newPopup = Instantiate(tmp) as GameObject;
		PopupManager.AddPopup(newPopup, true, true);
	}
}
