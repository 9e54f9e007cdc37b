/// <summary>
/// Socket dest of the family module.
/// </summary>
public enum InstanceModuleID
{
    MODULE_NAME = 9
}
