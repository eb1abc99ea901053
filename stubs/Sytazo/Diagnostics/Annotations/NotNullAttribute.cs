// A stand-in for the maker's framework (Sytazo.Diagnostics.Annotations): a marker, no checks.
using System;

namespace Sytazo.Diagnostics.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
