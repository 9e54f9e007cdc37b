/*
 * Animates the reward box of the hero-show activity and sends the claim request to
 * HeroShowActivityModel when the box is tapped.
 */
using UnityEngine;

public class HeroShowActivityRewardController : UIScriptBehaviour
{
    private UIButton mBox;

    private UILabel mLbl;
    protected override void Start()
    {
        mLbl=UnityHelper.GetLabel(transform,"Bg/Label");
        mLbl.text="點選開啟神祕獎勵";
        mLbl.MakePixelPerfect();
        mLbl.gameObject.SetActive(false);
        
        mBox=UnityHelper.GetButton(transform,"Bg/Box");
        // The box starts Config.RealHeight units up and drops to y 30 in half a second. Only after
        // the tween finishes does its Animation start and the hint label, hidden above, appear.
        mBox.transform.localPosition=new Vector3(0f,Config.RealHeight);
        TweenPosition tp=TweenPosition.Begin(mBox.gameObject,0.5f,new Vector3(0f,30f));
        EventDelegate.Add(tp.onFinished,()=>{
            mBox.GetComponent<Animation>().enabled=true;
            mLbl.gameObject.SetActive(true);
        });
        EventDelegate.Add(mBox.onClick,OnClickBox);
        base.Start();
    }

    private void OnClickBox()
    {
        HeroShowActivityModel mModel=ModelManager.GetModel<HeroShowActivityModel>();
        mModel.DoHeroShowAcitvityRewardRequest();
    }
}
