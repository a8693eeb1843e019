/// <summary>
/// What the finger did, as sent with OnPostSquareInput: pressed, entered or left a block (with
/// its id), moved anywhere, or was lifted (id -1).
/// </summary>
public enum InputState
{
    OnBlockButtonDown,
    OnBlockButtonEnter,
    OnBlockButtonExit,
    OnInputEnter,
    OnInputUP
}
