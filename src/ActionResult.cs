/*
 * Carries a server reply's status over protobuf together with currency, experience and level
 * fields, and turns it into a success flag. Every Check overload ends in the three-argument one:
 * object inputs are unwrapped through ObjectHelper.Get, and Type becomes the alert and label
 * flags. OK returns true. FAIL logs msg and, by status, opens a money, item or label prompt, or
 * for status 0 a generic alert or label when its flag is set. Null or any other result value
 * returns false.
 */
using ProtoBuf;

[ProtoContract]
public class ActionResult{
    public const int OK = 1;
    public const int FAIL = 0;
    [ProtoMember(1)]
    public int status;
    [ProtoMember(2)]
    public int result;
    [ProtoMember(3)]
    public string msg;
    [ProtoMember(4)]
    public int gold;
    [ProtoMember(5)]
    public int silver;
    [ProtoMember(6)]
    public int orders;
    [ProtoMember(7)]
    public int exp;
    [ProtoMember(8)]
    public int max_exp;
    [ProtoMember(9)]
    public int level;
    [ProtoMember(10)]
    public int cold_time;

    public static bool Check(object obj, Type type){
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(obj);
        // Type.NONE sets neither flag, so a status-0 failure is only logged.
        return Check(actionResult, type == Type.ALERT, type == Type.LABEL);
    }

    public static bool Check(object obj, bool alert = false){
        return Check(ObjectHelper.Get<ActionResult>(obj), alert, false);
    }

    public static bool Check(ActionResult result, bool alert = false){
        return Check(result, alert, false);
    }

    public static bool Check(ActionResult result, bool alert, bool label){
        if(result == null){
            return false;
        }
        if(result.result == OK){
            return true;
        }
        if(result.result == FAIL){
            Logger.Log("Action Result Failed: " + result.msg);
            if(result.status == 99902){
                MoneyAlert.Show();
            }else if(result.status == 99904){
                ItemAlert.Show(ItemAlert.ORDERS);
            }else if(result.status == 99905){
                ItemAlert.Show(ItemAlert.ENDURACE);
            }else if(result.status == 99906){
                LabelAlert.Show(result.msg, null);
            }else if(result.status == 0 && alert){
                Alert.Show(result.msg, string.Empty, 1u, null, null);
            }else if(result.status == 0 && label){
                LabelAlert.Show(result.msg, null);
            }
        }
        return false;
    }

    public enum Type{
        NONE = 0,
        ALERT = 1,
        LABEL = 2
    }
}
