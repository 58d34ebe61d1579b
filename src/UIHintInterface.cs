
/// <summary>
/// A hint prefab's text setter, found on the hint object by UIHintManager.
/// </summary>
public interface UIHintInterface
{
    void SetText(string text);
}
