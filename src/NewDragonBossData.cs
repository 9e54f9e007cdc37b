/// <summary>
/// One dragon boss entry; select 1 marks the selected boss.
/// </summary>
public class NewDragonBossData {
  public int draid;
  public int alive;
  public int num;
    public int select;

  public NewDragonBossData() {
  }
}
