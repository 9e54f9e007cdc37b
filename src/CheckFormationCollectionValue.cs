/*
 * Carries current and maximum counts for the item, treasure and hero categories, an attribute list
 * for each category, and the user's level.
 */
using System.Collections.Generic;

public class CheckFormationCollectionValue
{
    public int item_max = 0;
    public int item_cur = 0;
    public int treasure_max = 0;
    public int treasure_cur = 0;
    public int hero_max = 0;
    public int hero_cur = 0;
    public List<CollectionBaseAttributeValue> herolist;
    public List<CollectionBaseAttributeValue> itemlist;
    public List<CollectionBaseAttributeValue> treasurelist;
    public int userLevel;
}
