/*
 * Plain fields describing one battle: reward resources, battle key and win flag.
 */
using UnityEngine;
using System.Collections.Generic;

//点击“挑战”发送给服务器的数据包
public class AttributeGameBattleVO {
    public List<ResourceValue> reward_info;//战斗打赢获得的资源,index:科技点
    public string battle_key;//战斗标识
    public int win_flag;//胜败标识，1胜利0失败
}
