/*
 * Plain data classes for attribute game server replies: the main view packet with score, resets,
 * route cells and gained attributes, and the list of buyable nature entries.
 */
using UnityEngine;
using System.Collections.Generic;

//服务器返回的总数据包
public class AttributeGameViewVO {
    public ActionResult actionResult;
    public AttributeViewValue info;
    public int natureFlag;//0为开启鉴识心得面板失败
}

public class AttributeViewValue {
    public int num_free;//停留再开始点剩余重置的次数
    public int num_cost;//可停留格子的速度
    public int score;//分值
    public int[] score_award;//获得属性的分值
    public List<AttributeRouteVO> route;//routeTab的一条数据标识
    /// <summary>
    /// AttributeGameView reverses this list in place before showing it.
    /// </summary>
    public List<AttributeAddValueVO> attribute;//获得升级属性数值的标识
}

public class AttributeRouteVO {
    public int id;//标识（在路线图中的第_格）
    public int type;//routeTB中的类型
    public string pos;//routeTB中的文字
    public int flag;//标识当前停留的时机0代表未停留1驻留
    public int next;//标识下一步可走到的格子
}

public class AttributeAddValueVO {
    /// <summary>
    /// AttributeGameView uses this as the key to look up an XmlNumericBaseCell for the label text
    /// and format.
    /// </summary>
    public int type;//numerics类型
    public string value;//具体的value,需要在原有基础上进行累加
}

public class AttributeListVO {
    public ActionResult actionResult;
    public List<AttributeNatureInfoVO> info;//鉴识心得的数据信息
}

public class AttributeNatureInfoVO {
    public int id;
    public string value;//属性具体数值
    public int type;
    public int money;//购买该属性需要的科技点
    public int finish;//0未购买1已购买过
    public int aid;//购买时发送给服务器的aid
}
