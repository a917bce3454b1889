/// <summary>
/// Key names as read from controls.json; dataManager maps them to KeyCodes through keyCodes.
/// </summary>
[System.Serializable]
public class ControlsClassRaw
{
    public string keyUp;
    public string keyDown;
    public string keyLeft;
    public string keyRight;
    public string keyJump;
    public string keyOptionsMenu;
    public string keyEscapeButton;
    public string keyButton1;
    public string keyButton2;
    public string keyButton3;
    public string keyButton4;
}
