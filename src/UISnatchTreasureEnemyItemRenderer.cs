/*
 * Renders one opponent row in the snatch list: level, name, an optional family name, a coloured
 * chance text and a row of hero heads. Start gives the nested list its head item prefab before
 * calling base.Start. CommitData splits the comma-separated hero ids into that list. Pressing the
 * snatch button raises 'click_snatch_enemy' with the row's SnatchTreasureUserList.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISnatchTreasureEnemyItemRenderer : UIItemRenderer
{

    //** variable **
    //lv:UILabel,
    //enemyName:UILabel,
    //familyName:UILabel,
    //probability:UILabel
    public UILabel level;
    public UILabel playerName;
    public UILabel familyName;
    public UILabel probability;
    // snatch:UIButton
    public UIButton snatch;
    // mProbability:static Dictionary<string, int>
    private static Dictionary<string,int> mProbability;
    //enemyHead;;GameObject;
    public GameObject enemyHeadView;
    //mListContent:UIListContent
    private UIListContent mListContent;
    // mEnemyHeadCollection:ListCollection
    private ListCollection mEnemyHeadCollection;


    //** Unity **
    protected override void Start()
    {        

        // The head list needs its item prefab before CommitData fills it.
        mListContent = enemyHeadView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureEnemyHeadItemRenderer", "SnatchTreasure");

        // parent
        base.Start();
        // event : snatch
        EventDelegate.Add(snatch.onClick,OnClickSnatch);
    }
    //**  event     ****



    private void OnClickSnatch()
    {

        if (eventHandler!=null)
        {
            eventHandler("click_snatch_enemy", mData);
        }

    }
    //**  functions ****
    protected override void CommitData()
    {
        // get the data
        SnatchTreasureUserList dataValue = (SnatchTreasureUserList)mData;
        // commit to enemyhead
        mListContent.DataProvider = GetEnemyHeroList(dataValue);
        // commit to lv
        level.text = dataValue.level.ToString();
        // commit to enemyName
        playerName.text = dataValue.name;
        // commit to familyName,check the string if is Empty,do not display
        if (dataValue.fn != string.Empty)
        {
            // The family name is shown in yellow brackets. It is cleared when empty, so a reused
            // row shows no old name.
            familyName.text = " [FFFF00][" + dataValue.fn + "]" + "[-]";
        }
        else
        {
            familyName.text = string.Empty;
        }
        probability.text = GetProbabilityColor(dataValue.steal_chance_desc);
    }

    /// <summary>
    /// Gets the probability color.
    /// </summary>
    /// <returns>The probability color.</returns>
    /// <param name="steal_chance_desc">Steal_chance_desc.</param>
    private string GetProbabilityColor(string steal_chance_desc)
    {
        // Only the five fixed chance descriptions get a colour; any other text returns empty and
        // leaves the label blank.
        string reString = string.Empty;
        switch (steal_chance_desc)
        {
            case "極高概率":
                reString = "[ff9900]" + steal_chance_desc + "[-]";
                break;
            case "高概率":
                reString = "[FF00FF]" + steal_chance_desc + "[-]";
                break;
            case "一般概率":
                reString = "[00ccff]" + steal_chance_desc + "[-]";
                break;
            case "低概率":
                reString = "[00ff00]" + steal_chance_desc + "[-]";
                break;
            case "極低概率":
                reString = "[FFFFFF]" + steal_chance_desc + "[-]";
                break;
        }
        return reString;
    }
    /// <summary>
    /// Gets the enemy hero list.
    /// </summary>
    /// <returns>The enemy hero list.</returns>
    /// <param name="val">Value.</param>
    public ListCollection GetEnemyHeroList(SnatchTreasureUserList val)
    {
        // Each comma-separated id becomes one head entry, so '101,0,205' gives three. A new
        // collection is built on every call, and UISnatchTreasureEnemyHeadItemRenderer leaves an
        // entry of 0 undrawn.
        string[] tempHero = val.hero.Split(',');
        mEnemyHeadCollection = new ListCollection();

        for (int i = 0; i < tempHero.Length; i++)
        {
            mEnemyHeadCollection.Add(tempHero[i]);
        }
        return mEnemyHeadCollection;
    }

 
}
