using System;

#pragma warning disable 1591, 612, 618

namespace Zenvinex.Mobile.Fusion.Android.Annotations {
    /// <summary>
    ///     Marks nullable value types and reference types that can be <c>null</c>.
    ///     For more information see:
    ///     http://confluence.jetbrains.com/display/NET/JetBrains.Annotations
    /// </summary>
    [AttributeUsage (AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    [global::System.Diagnostics.Conditional ("JETBRAINS_ANNOTATIONS")]
    public sealed class CanBeNullAttribute : Attribute { }
}
