/*
 * Shows fate bonuses on four labels. UpdateAttribute reads the totals from
 * HeroHelper.GetFateAttribute, truncates each to int and writes it through the matching setter.
 * The setters can also be called directly with a value.
 */
using UnityEngine;

public class FateAttributeController : MonoBehaviour
{
	public UILabel attack;
	public UILabel life;
	public UILabel magicDef;
	public UILabel physicsDef;

	void Start ()
	{
	}
	
	void Update ()
	{
	
	}

	void Awake()
	{
		
	}

	public void UpdateAttribute()
	{
		AttributeValue mAttributeValue = HeroHelper.GetFateAttribute();
		SetLife((int)mAttributeValue.hp);
		SetAttack((int)mAttributeValue.damage);
		SetPhysicsDef((int)mAttributeValue.phyDefend);
		SetMagicDef((int)mAttributeValue.magDefend);
	}

	public void SetAttack(int value)
	{
		// Example: a value of 120 shows the label prefix followed by +120 wrapped in a green NGUI
		// colour tag.
		attack.text = "攻擊: [00FF00]+" + value + "[-]";
	}

	public void SetLife(int value)
	{	
		life.text = "生命: [00FF00]+" + value + "[-]";
	}

	public void SetMagicDef(int value)
	{
		magicDef.text = "法防: [00FF00]+" + value + "[-]";
	}

	public void SetPhysicsDef(int value)
	{
		physicsDef.text = "物防: [00FF00]+" + value + "[-]";
	}
}
