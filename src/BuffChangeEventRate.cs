/*
 * Registers rates for event keys in the role's event-rate table. xq is a comma list of 'key' or
 * 'key|rate' entries. OnInit adds each rate with +1 and OnExit applies the same pairs with -1.
 */
using System.Collections.Generic;

public class BuffChangeEventRate : Buff
{
    public const string NAME = "事件响应";

    private Dictionary<string, int> m_rates = new Dictionary<string, int>();

    private void Change(int add)
    {
        foreach ( KeyValuePair<string, int> kvp in m_rates)
        {
            m_role.buffAgent.m_eventRate.AddRate(kvp.Key, kvp.Value, add);
        }
    }

    protected override void OnInit()
    {
        m_rates.Clear();

        
        string[] args = xq.Split(',');

        foreach( var arg in args )
        {
            var a = arg.Split('|');
            
            if( a.Length == 0 || a.Length > 2 )
            {
                Debuger.LogError("事件响应参数出错 " + prototype.id);
                return;
            }

            // A missing rate means 1. A rate that doesn't parse becomes 0, because int.TryParse
            // sets its out value to 0 on failure.
            int rate = 1;

            if( a.Length > 1 )
            {
                int.TryParse(a[1], out rate);    
            }

            // Dictionary.Add throws ArgumentException if a key repeats in the list.
            m_rates.Add(a[0], rate);
        }

        Change(1);
    }

    protected override void OnExit()
    {
        Change(-1);
    }
}
