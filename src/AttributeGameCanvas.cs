/*
 * Draws the attribute game route map in a scroll view and scrolls it toward the player's progress.
 * CommitData merges every configured route with the routes the server reports, rebuilds one marker
 * per route on the background and forwards marker clicks through onTrigger. SetListPos then clamps
 * the scroll target between the map top and the background bottom.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameCanvas : UIScriptBehaviour {
	private UIPanel mPanel;
	private UITexture mBackground;
	private List<GameObject> mGame;

	protected override void Start(){
		mPanel = UnityHelper.Get<UIPanel> (this.transform,"ScrollView");
		// Clip height becomes one screen, centered half a screen below the origin, so the view
		// spans 0 to -RealHeight.
		Vector4 tempClip = mPanel.baseClipRegion;
		tempClip.w = Config.RealHeight;
		tempClip.y = -Config.RealHeight/2;
		mPanel.baseClipRegion = tempClip;
		mBackground = UnityHelper.Get<UITexture> (mPanel, "Background");
		mGame = new List<GameObject> ();
		base.Start ();
	}

	/*
	 * 根据指定的路线ID设置可视窗口的位置
	 */
	protected void SetListPos(int index){
		XmlAttributegameRoute temp = XmlModel.Get<XmlAttributegameRoute> (index);
		if (temp != null) {
			string[] pos = temp.position.Split(new char[]{','});
			// With RealHeight 640 and a route at y -800, posY = 800 - 320 = 480. Negative results
			// clamp to 0, and toY is then capped at background height minus RealHeight.
			int posY = -int.Parse(pos[1]) - (int)Config.RealHeight/2 < 0 ? 0 : -int.Parse(pos[1]) - (int)Config.RealHeight/2;
			int backHeight = -(int)Config.RealHeight + mBackground.height;
			int toY = posY > backHeight ? backHeight : posY;
			SpringPanel.Begin(mPanel.gameObject, new Vector3(0,toY),30);
		}else{
			SpringPanel.Begin(mPanel.gameObject, new Vector3(0,-Config.RealHeight + mBackground.height),30);
		}
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			AttributeGameViewVO temp = (AttributeGameViewVO)mData;

			List<XmlAttributegameRoute> xmlRouteDatas = XmlModel.GetAll<XmlAttributegameRoute> ();
			List<AttributeRouteVO> routes = new List<AttributeRouteVO> ();
			for (int i = 0; i < xmlRouteDatas.Count; i++) {
				AttributeRouteVO route = new AttributeRouteVO();
				route.id = xmlRouteDatas[i].id;
				// Routes the server does not list keep next = 1 and type -1, or type 3 for
				// level_style 3; a server match sets its type and next = 0.
				route.type = (xmlRouteDatas[i].level_style == 3)? 3: -1;
				route.pos = xmlRouteDatas[i].position;
				route.next = 1;
				for(int j = 0; j < temp.info.route.Count; j++){
					if(temp.info.route[j].id == route.id){
						route.type = temp.info.route[j].type;
						route.next = 0;
					}
				}
				routes.Add(route);
			}
			
			int moveId = 0;
			for (int n = 0; n < temp.info.route.Count; n++) {
				XmlAttributegameRoute current = XmlModel.Get<XmlAttributegameRoute> (temp.info.route[n].id);
				if (current != null && current.level_next_levelid != string.Empty) {
					string[] nexts = current.level_next_levelid.Split( new char[] { '|' } );
					// Next-level ids are used as 1-based positions in routes, so route ids must
					// match their order in the config list. moveId ends as the first next id,
					// minus one, of the last server route that has next ids.
					routes[int.Parse(nexts[0])-1].flag = int.Parse(nexts[0]);
					if (nexts.Length > 1) {
						routes[int.Parse(nexts[1])-1].flag = int.Parse(nexts[1]);
					}
					moveId = int.Parse(nexts[0])-1;
				}
			}
			// The first route is always flagged, which requires at least one configured route.
			routes [0].flag = 1;
			
			//遍历移除创建的关卡点
			for (int i = 0; i < mGame.Count; i++) {
				Destroy(mGame[i].gameObject);
			}
			mGame.Clear ();

			GameObject gameItem = AssetManager.LoadAtModule ("AtrributeGameItemRenderer", "AttributeGame");
			for (int j = 0; j < routes.Count; j++) {
				AttributeRouteVO result = routes[j];
				string[] posStr = result.pos.Split( new char[] { ',' } );
				GameObject temGg = Instantiate(gameItem) as GameObject;
				temGg.transform.parent = mBackground.transform;
				temGg.transform.localScale = Vector3.one;
				temGg.transform.localPosition = new Vector3(int.Parse(posStr[0]),
				                                            int.Parse(posStr[1]));
				AttributeGameItemRenderer itemRender = temGg.GetComponent<AttributeGameItemRenderer>();
				itemRender.Data = result;
				itemRender.eventHandler = OnClickItem;
				mGame.Add(temGg);
			}
			// A natureFlag of 1 skips the scroll once and is reset so the next commit scrolls
			// again.
			if (temp.natureFlag == 1) {
				temp.natureFlag = 0;
			}else{
				SetListPos(moveId);
			}
		}
	}
	void OnClickItem(string type, object data)
	{
		if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM) {
			onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM,data);
		}
	}
}
