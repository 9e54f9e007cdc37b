/*
 * Carries one hero's stats at a formation position, plus an integer list named union_info.
 */
using System.Collections.Generic;

public class CheckFormationHeroValue
{
    public int hero_id = 0;
    public int pos = 0;
    public int hp = 0;
    public int attack = 0;
    public int physical_defend = 0;
    public int magic_defend = 0;
    public List<int> union_info;
}
