public enum InputUIEventType
{
    OnClick,
    LongPress,
}
