/*
 * Field attribute that carries a Type in its public type field.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class DelayedAssetTypeAttribute : Attribute
{
    public Type type;

    public DelayedAssetTypeAttribute(Type type)
    {
        this.type = type;
    }
}
