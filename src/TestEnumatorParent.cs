/*
 * Abstract base that declares index, string and method members for subclasses to implement. It
 * also holds the public fields rIndex and rStr, two string helpers that return string.Empty, and
 * empty virtual Show and ShowOther hooks.
 */
using UnityEngine;

public abstract class TestEnumatorParent
{
	public abstract int             index    {get;set;}
	public abstract int             realIndex{get;set;}
	
	public    abstract string       str      {get;set;}
	
    public    int                   rIndex;

	protected abstract string       priStr   {get;set;}
	
	public    string                rStr;
	
	public    abstract void         GetIndex ()       ;
	protected abstract void         PriGetIndex ()    ;
    
    public    abstract string       RGetStr ()        ;
    public    abstract string       PriRGetStr ()        ;


    /// <summary>
    /// This is not virtual, so subclasses cannot replace it, and it returns string.Empty whatever
    /// the object holds.
    /// </summary>
    public string GetStr()
    {

        return string.Empty;
    }

    private string PriGetStr()
    {
        return string.Empty;
    }

    public virtual void Show()
    {
      
    }

    protected virtual void ShowOther()
    {
     
    }
}
