/*
 * Shows the reward exchange list with the current gas and refresh cost. It asks for a refresh
 * through eventHandler after a confirm dialog. On its first Start it looks up its widgets, wires
 * the buttons, requests the exchange list and clears isFirstOpen, so the owner sends later
 * requests. UpdateGhostExchange builds item renderers on its first call and only rebinds them on
 * later calls.
 */
using UnityEngine;
using System.Collections.Generic;



public class GhostExchangeController : MonoBehaviour {
	public UILabel ghostGas;
	public UILabel nowGas;
	public UIGrid grid;
	public UIButton buttonGet;
	public TypeEventHandler eventHandler;
	private UISprite mOverlay;

	private UIButton mRefresh;
	private UILabel mRefreshCost;
	private List<UIGhostExchangeItemRenderer> mGhostExchange;
	private GhostModel mGhostModel;
	/// <summary>
	/// Cleared after the first request so the owner knows this panel already asked once.
	/// </summary>
	public bool isFirstOpen = true;
	protected void Start () 
	{
		InitView();
		InitEvent();
	}

	// Update is called once per frame
	protected void Update () {
	
	}

	private void InitView()
	{
		mOverlay = UnityHelper.GetSprite(transform,"Overlay");
		mOverlay.height = (int)Config.RealHeight;

		mRefreshCost = UnityHelper.GetLabel(transform,"RefreshCost");
		mRefresh = UnityHelper.GetButton(transform,"Refresh");
	}

	private void InitEvent()
	{
		mGhostModel = ModelManager.GetModel<GhostModel>();
		EventDelegate.Add(buttonGet.onClick,OnClickGet);
		EventDelegate.Add(mRefresh.onClick,OnClickRefresh);

		if(isFirstOpen)
		{
			mGhostModel.DoOpenExchange();
			isFirstOpen = false;
		}
	}

	private void OnClickGet()
	{

	}

	private void OnClickRefresh()
	{
		// Refresh is refused only when all tries are used and nothing is left to claim. Otherwise
		// a confirm dialog opens.
		if(mGhostModel.ghostListValue.cur >= mGhostModel.ghostListValue.max && !mGhostModel.CheckHasCanExchange())
		{
			LabelAlert.Show("抓賊次數已用完！",null);
			return;
		}
		Alert.Show("重新整理獎勵會使獎勵內容更換成另外一批，是否繼續？","重新整理獎勵",3,null,OnCloseRefreshHandler);
	}
	
	private void OnCloseRefreshHandler(uint detail)
	{
		if(detail == 1)
		{
			// Button 1 fires ghost_refresh_exchange, which the owner answers with a refresh
			// request.
			eventHandler.Invoke("ghost_refresh_exchange",null);
		}
	}

	private void Awake()
	{
		mGhostExchange = new List<UIGhostExchangeItemRenderer>();
	}

	/// <summary>
	/// 刷新页面数据
	/// </summary>
	public void UpdateGhostExchange(object data,int gas,int refreshCost)
	{
		List<GhostExchangeDataValue> value = data as List<GhostExchangeDataValue>;

		nowGas.text = "當前賞金:" + gas.ToString();
		mRefreshCost.text = "消耗:   " + refreshCost;
		// Later calls rebind existing renderers by index and create none, so the renderer count
		// stays as set by the first list.
		if(mGhostExchange.Count > 0)
		{
			for(int i = 0; i < value.Count; i ++)
			{
				mGhostExchange[i].Data = value[i];
			}
			return;
		}
		// The first call builds one renderer per entry under the grid.
		GameObject  GhostExchangeItemRenderer = AssetManager.LoadAtModule("GhostExchangeItemRenderer","Ghost");
		for(int i = 0; i < value.Count; i ++)
		{
			GameObject go = Instantiate(GhostExchangeItemRenderer) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			UIGhostExchangeItemRenderer itemRenderer = go.GetComponent<UIGhostExchangeItemRenderer>();
			itemRenderer.Data = value[i];
			mGhostExchange.Add(itemRenderer);
		}
		grid.repositionNow = true;
	}
	
}
