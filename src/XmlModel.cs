/*
 * Holds configuration tables keyed by table name, each mapping a string key to one row object, and
 * offers static lookups through the one XmlModel instance that ModelManager provides. The record
 * classes describe row shapes; typed lookups use the class name as the table name and cast the
 * stored object to that class. Tables are added or merged with AddXml, read by key with Get or
 * GetXmlItem, or listed with GetAll. Missing tables or keys log a warning and return null, while
 * GetAll returns an empty list. Destroy drops all tables and the cached instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WP;

/// <summary>
/// Each record class is one row shape; its simple class name is the table name that
/// GetXmlItem&lt;T&gt; and GetAll&lt;T&gt; look up, so rows must be stored under that name.
/// </summary>
public class XmlRedBattle
{
	public int id;
	public string name;
	public string location;
	public int mine_num;
	public string red_rewars;
}
public class XmlRedShop
{
	public int id;
	public string spend_type;
	public int spend_num;
}
public class XmlRedpoint
{
	public int id;
	public string name;
	public int login_red;
}
public class XmlReinforceFee
{
	public int id;
	public string name;
	/// <summary>
	/// Every row starts with a zeroed array of 210 entries.
	/// </summary>
	public int[] upgrade_cost_lv = new int[210];
}
public class XmlResourceBaseCell
{
	public int id;
	public string name;
	public int quality;
	public string head_icon;
	public string desc;
}
public class XmlSNSShare
{
	public int id;
	public int gameid;
	public int type;
	public string title;
	public int screen;
	public string image_url;
	public string click_url;
	public string push_desc;
	public string share_reward;
}
public class XmlSell
{
	public int sell_id;
	public int price;
	public int half_price;
	public string sell_rewards;
	public int sell_sum;
}
public class XmlSeven
{
	public int day;
	public string id1;
	public string id2;
	public string id3;
	public string id4;
	public string id5;
	public string id6;
	public string misstion_name;
}
/// <summary>
/// Adds no fields, but typed lookups use the name XmlSevenA, so its rows live in a table apart from
/// XmlSeven.
/// </summary>
public class XmlSevenA : XmlSeven
{
}
public class XmlShare
{
	public int id;
	public int reach_target;
	public int reach_guys;
	public string reach_rewards;
	public string reach_desc;
}
public class XmlShowBaoxiang
{
	public int id;
	public string name;
	public string show;
}
public class XmlSkillCell
{
	public int id;
	public string action_id;
	public string use_effect_id;
	public string trajectory_effect_id;
	public string hit_effect_id;
	public string injur_id;
	public string damage_type;
	public string damage_time;
	public string scene_change;
	public string buf_effect;
}
public class XmlStory
{
	public int id;
	public string image;
	public string desc;
}
public class XmlStronghold
{
	public int id;
	public string name;
	public int mission_id;
	public int star_num;
	public string head_icon;
	public int difficulty;
	public string coordinate;
	public int next_stronghold;
	public int next_mission_id;
	public int next_elite_dungeon_id;
	public int fight_times;
	public int cost_energy;
	public int pre_dialog_id;
	public int victor_dialog_id;
	public int fail_dialog_id;
	public string army_ids_simple;
	public int assarmy_npc_num;
	public string assarmy_npc_id;
	public string desc_vector_simple;
	public string mission_rewards;
	public string easy_rewards;
	public string normal_rewards;
	public string hard_rewards;
	public string fire_scene;
	public string fire_music;
	public int recommend_easy;
	public int recommend_nomal;
	public int recommend_hard;
}
public class XmlSuit
{
	public int id;
	public string name;
	public string suit_items;
	public string ast_attr1;
	public string ast_attr2;
	public string ast_attr3;
}
public class XmlTarget
{
	public int ac_id_a;
	public int ac_id;
	public int reach_target;
	public int reach_times;
	public string reach_ac_rewards;
	public string desc;
	public int reach_true;
}
/// <summary>
/// Like XmlSevenA, a separate table named XmlTarget_a with the same row shape as XmlTarget.
/// </summary>
public class XmlTarget_a : XmlTarget
{
}
public class XmlTeach
{
	public int id;
	public int teach_type;
	public int maleorfe;
	public string card_join;
	public string card_join_m;
	public string card_join_fe;
	public string dialogue_m_mp3;
	public string dialogue_fe_mp3;
	public string dialogue_m;
	public string dialogue_fe;
	public string dialogue;
	public string fight_m;
	public string fight_fe;
	public string sence_set;
	public int shake;
	public int dark;
}
public class XmlTower
{
	public int tower_floor;
	public int cover_npc;
	public string use_bg;
	public string tower_name;
	public string victory_judge_desc;
	public string tower_army;
	public string army_level;
	public string base_rewards;
	public int special;
	public string special_rewards;
	public int special_1;
	public string bg_show;
	public int recommend;
}
public class XmlTreasureEvolved
{
	public int id;
	public string Info;
	public string spend;
	public string random;
	public string fail_gain;
}
public class XmlUnion
{
	public int id;
	public string name;
	public string info;
	public string group_heros_id;
	public string attribute_type;
}
public class XmlVip
{
	public int vip_level;
	public string strengthen_crit;
	public string edungeon_add;
	public string edungeon_cost;
	public string panax_add;
	public string panax_cost;
	public string treasure_add;
	public string treasure_cost;
	public string coins_add;
	public string coins_cost;
	public string tower_add;
	public string tower_cost;
	public string VIP_gift_title;
	public string VIP_gift;
	public int conquer_fight_limit;
	public string conquer_fight_cost;
	public int conquer_reload_limit;
	public string conquer_reload_cost;
	public int ghost_reload_limit;
	public string ghost_reload_cost;
	public int friend;
	public int xunbao_limit;
	public string xunbao_cost;
}
public class XmlVipDesc
{
	public int vip_level;
	public string vip_desc;
}
public class XmlVipLevel
{
	public int id;
	public int need_charge;
	public string charge_desc;
	public string reward_name_desc;
	public string rewards_desc;
	public string charge_desc_vip;
	public string reward_name_vipdesc;
	public string rewards_vipdesc;
}
public class XmlWealth
{
	public int id;
	public string name;
	public int map;
	public int dungeon_type;
	public int team_num;
	public int cost_energy;
	public int general_soul;
	public int coins;
	public string mission_rewards;
	public string army_show;
}
public class XmlZhenqi
{
	public int id;
	public string name;
	public string head_icon;
	public int major_type;
	public int quality;
	public int qualifications;
	public int minor_type;
	public string minor_display;
	public string base_attrl;
	public int upgrade_able;
	public int level_limit;
	public int value_exp;
	public int levelup_id;
	public int exchange_able;
	public int exchange_cost;
}
public class XmlZhenqiChoose
{
	public int id;
	public int quality;
	public string zhenqi_cost;
}
public class XmlZhenqiLevelup
{
	public int id;
	public string name;
	/// <summary>
	/// Every row starts with a zeroed array of 40 entries.
	/// </summary>
	public int[] upgrade_lv = new int[40];
}

public class XmlModel : Model
{
    public XmlModel()
    {
        // Starts with no tables; AddXml fills the map.
        mXmlData = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>();
    }

    public void AddXml(string name, System.Collections.Generic.Dictionary<string, object> data)
    {
        // A new name stores the given dictionary itself, so later changes the caller makes to it
        // show through; a known name merges key by key.
        if (!mXmlData.ContainsKey(name))
        {
            mXmlData.Add(name, data);
        }
        else
        {
            foreach (var o in data)
            {
                // On a duplicate key the existing row wins: merging {1:A} with {1:B, 2:C} leaves
                // {1:A, 2:C}.
                if (!mXmlData[name].ContainsKey(o.Key))
                {
                    mXmlData[name].Add(o.Key, o.Value);
                }
            }
        }
    }

    public void RemoveXml(string name)
    {
        // Removing an unknown name does nothing.
        if (mXmlData.ContainsKey(name))
        {
            mXmlData.Remove(name);
        }
    }

    public System.Collections.Generic.Dictionary<string, object> GetXml(string name)
    {
        // Returns the live table, not a copy; a missing name logs a warning and yields null.
        if (mXmlData.ContainsKey(name))
        {
            return mXmlData[name];
        }
        else
        {
            Logger.Log("Warning:" + name + ".xml is not found!");
        }

        return null;
    }

    public T GetXmlItem<T>(string key)
    {
        Type t = typeof(T);
        // The table name is the type's simple name, without namespace. A missing row comes back as
        // null, which throws on unboxing when T is a value type.
        return (T)GetXmlItem(t.Name, key);
    }

    public T GetXmlItem<T>(int key)
    {
        // The key is matched as its decimal text, so 42 looks up "42".
        return GetXmlItem<T>(key.ToString());
    }

    public object GetXmlItem(string name, string key)
    {
        // Both the table and the key must exist; otherwise a warning names the table and key and
        // null is returned.
        if (mXmlData.ContainsKey(name) && mXmlData[name].ContainsKey(key))
        {
            return mXmlData[name][key];
        }
        else
        {
            Logger.Log("Warning:" + name + ".xml is not found key '" + key + "'");
        }

        return null;
    }

    public override void Destroy()
    {
        // After this the instance has no table map, and clearing mInstance makes the next static
        // call fetch the model again from ModelManager.
        base.Destroy();
        mXmlData.Clear();
        mXmlData = null;
        mInstance = null;
    }

    /// <summary>
    /// Table name to table, where each table maps a row key to a row object; null only after
    /// Destroy.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>> mXmlData = null;
    private static XmlModel mInstance = null;

    /// <summary>
    /// Fetches the model once and reuses it until Destroy clears the cache.
    /// </summary>
    private static XmlModel GetInstance()
    {
        if (null == mInstance)
        {
            mInstance = ModelManager.GetModel<XmlModel>();
        }

        return mInstance;
    }

    public static object Get(string name, string key)
    {
        return GetInstance().GetXmlItem(name, key);
    }

    public static object Get(string name, int key)
    {
        return Get(name, key.ToString());
    }

    public static T Get<T>(string key)
    {
        return GetInstance().GetXmlItem<T>(key);
    }

    public static T Get<T>(int key)
    {
        return Get<T>(key.ToString());
    }

    public static ArrayList GetAll(string name)
    {
        // Always returns a list: empty when the table is missing, otherwise its rows in the
        // dictionary's enumeration order.
        System.Collections.ArrayList result = new ArrayList();
        var d = GetInstance().GetXml(name);
        if (d != null)
        {
            foreach (var o in d)
            {
                result.Add(o.Value);
            }
        }

        return result;
    }

    public static System.Collections.Generic.List<T> GetAll<T>()
    {
        System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
        Type t = typeof(T);
        System.Collections.Generic.Dictionary< string, object> d = GetInstance().GetXml(t.Name);
        if (d != null)
        {
            foreach (var o in d)
            {
                // Each row is cast to T, so a row of another type stored in that table throws
                // InvalidCastException.
                result.Add((T)o.Value);
            }
        }
        return result;
    }
}
