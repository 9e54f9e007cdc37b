/*
 * Key-list reply shapes: per-box counts, discount and ctime, which is seconds until free, 0 when
 * free now and -1 when used up.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxActivityVO{
	
	/// <summary>
	/// 返回动作处理结果
	/// </summary>
	public ActionResult actionResult;

	public List<BoxActivityItemValue> list;
	
	public string dis;
	
	public string time_str;
}


public class BoxActivityItemValue{
	
	public int ctid;
	
	public int ctime;
	
	public int keynum;
	
	public int boxnum;
	
	public float dis;
	
	public int bkey;
	
	public int bbox;
	
	public int buyType;
}
