/*
 * Declares a sealed attribute in the global namespace that holds three boolean flags and a feature
 * string. The parameterless constructor sets every flag to true and the string to "all", and each
 * value can be overridden through named arguments where the attribute is applied.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// AllowMultiple=true lets one target carry several instances, for example with different Feature
/// strings. Inherited=false means that reflection on a derived type does not report an instance
/// placed on its base type.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple=true, Inherited=false)]
public sealed class ObfuscationAttribute : Attribute
{
    private bool m_applyToMembers;
    private bool m_exclude;
    private string m_feature;
    private bool m_strip;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObfuscationAttribute()
    {
        // All three flags start as true, so a bare use of the attribute turns all of them on.
        this.m_applyToMembers = true;
        this.m_exclude = true;
        this.m_feature = "all";
        this.m_strip = true;
    }

    public bool ApplyToMembers
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.m_applyToMembers;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.m_applyToMembers = value;
        }
    }

    public bool Exclude
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.m_exclude;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.m_exclude = value;
        }
    }

    /// <summary>
    /// Feature is not validated, so null or an empty string is stored as given.
    /// </summary>
    public string Feature
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.m_feature;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.m_feature = value;
        }
    }

    public bool StripAfterObfuscation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.m_strip;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.m_strip = value;
        }
    }
}
