/// <summary>
/// The in-game console, made once at start by Global.CreateSingleton. Nothing in the program
/// reads from it, so it holds no state.
/// </summary>
public class ConsoleSelf
{
}
