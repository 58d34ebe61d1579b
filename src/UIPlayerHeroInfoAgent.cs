/*
 * Defines an agent class whose constructor takes no action.
 */
using NetCore;

public class UIPlayerHeroInfoAgent
{
    public UIPlayerHeroInfoAgent()
    {
    }
}
