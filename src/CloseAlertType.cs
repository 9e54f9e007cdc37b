/// <summary>
/// Alert button bits, as Alert.YES and Alert.NO.
/// </summary>
public enum CloseAlertType
{
    COMFIRM = 0x01,
    CANCEL = 0x02
}
