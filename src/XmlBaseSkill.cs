/// <summary>
/// Skill entry: an id plus seven string fields, including effect ids and pre_grow.
/// </summary>
public class XmlBaseSkill
{
	public int id;
	public string name;
	public string info;
	public string skill_effect_id;
	public string skill_cell_group;
	public string action_effect_id;
	public string head_effect_id;
	public string pre_grow;
}
