/*
 * Dragon data reply: result, boss list and attack counts cnum, mnum, bnum.
 */
using System.Collections.Generic;

public class NewDragonBossInfoData {
  public ActionResult actionResult;

  public List<NewDragonBossData> listvo;

  public int cnum;

  public int mnum;

  public int bnum;

  public NewDragonBossInfoData() {
  }
}
