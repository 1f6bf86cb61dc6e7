using System;

// Gives an inspector field a Chinese display name (editor only; no effect at run time).
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class CNNameAttribute : Attribute
{
    public string name;
    public bool showInInspector;

    public CNNameAttribute(string name, bool showInInspector = true)
    {
        this.name = name;
        this.showInInspector = showInInspector;
    }
}
