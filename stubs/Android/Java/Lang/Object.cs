// Stand-in for Xamarin's Java.Lang.Object: the base of Android objects; can carry a plain managed value (a string Tag).
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        private readonly object _value;

        public Object()
        {
        }

        private Object(object value)
        {
            _value = value;
        }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);

        public static explicit operator string(Object value) => value?._value as string ?? value?.ToString();

        public override string ToString() => _value?.ToString() ?? base.ToString();

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
