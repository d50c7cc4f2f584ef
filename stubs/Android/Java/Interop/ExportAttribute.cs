// Stand-in for Xamarin's Java.Interop.ExportAttribute: marks activity methods that a layout's android:onClick names.
using System;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public partial class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
