/*
 * Marker attributes whose constructors ignore their arguments, so the keys exist only in the
 * attribute metadata on the annotated code.
 */
namespace NatShareU.Docs
{
    using System;

    public sealed class DocAttribute : Attribute
    {
        public DocAttribute(string descriptionKey) { }

        public DocAttribute(string summaryKey, string descriptionKey) { }
    }

    public sealed class CodeAttribute : Attribute
    {
        public CodeAttribute(string key) { }
    }

    public sealed class RefAttribute : Attribute
    {
        public RefAttribute(params string[] keys) { }
    }

}
