/// <summary>
/// Full-body image of a hero in another player's formation; it draws like the own formation's body.
/// </summary>
public class UICheckFormationBodyItemRenderer : UIFormationBodyRenderer {
}
