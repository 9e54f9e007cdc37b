/*
 * Shows the chat block list in a scrolling list layout backed by the chat model's list, and lets
 * each row ask for its user to be removed. Row events arrive in OnRemoveItem, which asks for
 * confirmation and then removes the entry from both the displayed collection and the model. The
 * list is saved when the panel is destroyed.
 */
using UnityEngine;

public class BlackuserController : Controller {



    private ChatModel mModel;

    private UIListLayout mLayout;


    protected override void Start()
    {
        this.mModel = ModelManager.GetModel<ChatModel>();

        mLayout = UnityHelper.Get<UIListLayout>(transform, "Center/ScrollView/Layout");
        mLayout.ItemRenderer = Load("BlackuserItemRender");
        mLayout.EventHandler = OnRemoveItem;
        mLayout.DataProvider = new ListCollection(mModel.BlackuserList);


        UIButton mCloseBtn = UnityHelper.GetButton(transform, "Center/Close");
        EventDelegate.Add(mCloseBtn.onClick, OnClickClose);

        base.Start();
        
        
       
    }
   

   protected override void OnDestroy()
   {
       if (mModel != null)
       {
           mModel.SaveBlackUser();
       }
   
   }

   private void OnRemoveItem(string type, object data)
   {
       ChatBlackUserValue val = data as ChatBlackUserValue;
       // The event type string is ignored. Only a callback value of 1 removes anything: the row
       // leaves the layout's collection and the model, by user id, and SaveBlackUser later writes
       // the change out in OnDestroy.
       Alert.Show("是否將" + val.username + "在黑名單中移除？", string.Empty, 3u, null, (detail) =>
       {
           if (detail == 1)
           {
               ListCollection lc = mLayout.DataProvider;
               lc.Remove(data);

               mModel.RemoveBlackUser(val.userid);
              
           }
       });
   }

   private void OnClickClose()
   {
       ModuleManager.Hide(gameObject, true);
   }
}
