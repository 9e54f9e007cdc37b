/*
 * Plain holders for daily task progress and score lists. List_StrongValue.reward is an untyped
 * ArrayList, so its items are read as object.
 */
using System.Collections;

public class EverydayTaskValue{
    public ListCollection list_task;
    public ListCollection list_score;
    public int score;
}
public class List_StrongValue{
    public int id;
    public ArrayList reward;
}
public class List_scoreValue{
    public int id;
    public int finish;
}
public class List_taskValue{
    public int id;
    public int num;
    public int finish;
    public int showAni;
}
