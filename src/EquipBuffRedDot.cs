/*
 * Recomputes the red-dot flag of one equipment or treasure collection entry. The flag is cleared
 * first and set to 1 only when the entry has activate 2, its level is below level_attribute, and
 * every cost in its cost_attribute can be paid from the player's holdings. Both methods follow the
 * same steps. They differ in the XML table, the collect lookup and store, and whether ITEM or
 * TREASURE costs are counted against owned pieces. Each one writes the entry back to GlobalModel
 * whenever the entry exists.
 */
using System;
using UnityEngine;

public class EquipBuffRedDot
{

    /// <summary>
    /// An id with no equipment collect entry does nothing. Each cost part must be three
    /// comma-separated integers (type, id, amount); an empty cost_attribute splits into a single
    /// empty part, on which int.Parse throws.
    /// </summary>
    public static void SetEquipBuffRedDot(int id)
    {
        GlobalModel _globalMoDel = ModelManager.GetModel<GlobalModel>();
        CollectInfoVO _collectInfoVO = _globalMoDel.GetEquipCollectByID(id);
        if (_collectInfoVO != null)
        {
            // Cleared first so that an entry which no longer qualifies loses an earlier dot when
            // it is written back.
            _collectInfoVO.redDot = 0;
            if (_collectInfoVO.activate == 2)
            {
                XmlItemArm _itemArm = XmlModel.Get<XmlItemArm>(_collectInfoVO.id);
                // Only entries whose level is below level_attribute can get a dot.
                if (_collectInfoVO.level < _itemArm.level_attribute)
                {
                    string[] _info = _itemArm.cost_attribute.Split('|');
                    int _baseNum = 0;
                    // Counts the cost parts that are met. For example, a two-part cost of 500
                    // silver and 3 pieces, with 800 silver and 3 pieces owned, brings _baseNum to
                    // 2, equal to the part count. A part whose type is none of DIRECT silver,
                    // CAPACITY or ITEM is never counted, so it keeps the dot off.
                    for (int i = 0; i < _info.Length; i++)
                    {
                        string[] info = _info[i].Split(',');
                        // Silver is read from the user record, not from GetDirectByID as CAPACITY
                        // costs are.
                        if (int.Parse(info[0]) == (int)XmlConst.PropType.DIRECT &&
                            int.Parse(info[1]) == (int)XmlConst.DirectType.SILVER &&
                            GlobalModel.GetUser().silver >= int.Parse(info[2]))
                        {
                            _baseNum++;
                        }
                        if (int.Parse(info[0]) == (int)XmlConst.PropType.CAPACITY)
                        {
                            int _type = int.Parse(info[1]);
                            int _needNum = int.Parse(info[2]);
                            int _haveNum = 0;
                            // A CAPACITY cost with no DirectValue record counts as unmet.
                            DirectValue _numVo = _globalMoDel.GetDirectByID(_type);
                            if (_numVo != null)
                            {
                                _haveNum = _numVo.num;
                                if (_haveNum >= _needNum)
                                {
                                    _baseNum++;
                                }
                            }
                        }
                        if (int.Parse(info[0]) == (int)XmlConst.PropType.ITEM)
                        {
                            int _itemId = int.Parse(info[1]);
                            int _needNum = int.Parse(info[2]);
                            // ITEM costs compare against GetEquipsCountCanCollectById for the
                            // cost's item id.
                            int _haveNum = _globalMoDel.GetEquipsCountCanCollectById(_itemId);

                            if (_haveNum >= _needNum)
                            {
                                _baseNum++;
                            }
                        }
                    }
                    // Needs every listed cost met, whatever the number of costs.
                    if (_baseNum == _info.Length)
                    {
                        _collectInfoVO.redDot = 1;
                    }
                }
            }

            // Written back even when the dot stays 0, so the cleared flag is stored.
            _globalMoDel.UpdateEquipCollect(_collectInfoVO);
        }
      

    }


    /// <summary>
    /// Treasure counterpart: it reads XmlItemTreasure, counts TREASURE costs with
    /// GetTreasuresCountCanCollectById and stores through UpdateTreasuresCollect. An id with no
    /// treasure entry does nothing.
    /// </summary>
    public static void SetTreasureBuffRedDot(int id)
    {
        GlobalModel _globalMoDel = ModelManager.GetModel<GlobalModel>();
        CollectInfoVO _collectInfoVO = _globalMoDel.GetTreasuresCollectByID(id);
        if (_collectInfoVO != null)
        {
            _collectInfoVO.redDot = 0;
            if (_collectInfoVO.activate == 2)
            {
                XmlItemTreasure _itemTreasure = XmlModel.Get<XmlItemTreasure>(_collectInfoVO.id);
                if (_collectInfoVO.level < _itemTreasure.level_attribute)
                {
                    string[] _info = _itemTreasure.cost_attribute.Split('|');
                    int _baseNum = 0;
                    for (int i = 0; i < _info.Length; i++)
                    {
                        string[] info = _info[i].Split(',');
                        if (int.Parse(info[0]) == (int)XmlConst.PropType.DIRECT &&
                            int.Parse(info[1]) == (int)XmlConst.DirectType.SILVER &&
                            GlobalModel.GetUser().silver >= int.Parse(info[2]))
                        {
                            _baseNum++;
                        }
                        if (int.Parse(info[0]) == (int)XmlConst.PropType.CAPACITY)
                        {
                            int _type = int.Parse(info[1]);
                            int _needNum = int.Parse(info[2]);
                            int _haveNum = 0;
                            DirectValue _numVo = _globalMoDel.GetDirectByID(_type);
                            if (_numVo != null)
                            {
                                _haveNum = _numVo.num;
                                if (_haveNum >= _needNum)
                                {
                                    _baseNum++;
                                }
                            }
                        }
                        if (int.Parse(info[0]) == (int)XmlConst.PropType.TREASURE)
                        {
                            int _itemId = int.Parse(info[1]);
                            int _needNum = int.Parse(info[2]);
                            int _haveNum = _globalMoDel.GetTreasuresCountCanCollectById(_itemId);
                            if (_haveNum >= _needNum)
                            {
                                _baseNum++;
                            }
                        }
                    }
                    // Every part must be met, exactly as for equipment.
                    if (_baseNum == _info.Length)
                    {
                        _collectInfoVO.redDot = 1;
                    }
                }
            }
            _globalMoDel.UpdateTreasuresCollect(_collectInfoVO);
        }
    }
}
