/// <summary>
/// Commands sent under SocketCommand.FIGHTING.
/// </summary>
public enum FightingProtocol
{
    FIGHTINGCHALLENGE = 1,
    FIGHTINGADD = 2,
    FIGHTINGMAIL = 3,
    FIGHTAUTO = 4
}
