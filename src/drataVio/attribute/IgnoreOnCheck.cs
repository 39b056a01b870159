using System;

namespace drataVio.attribute {
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class IgnoreOnCheck : Attribute {
    }
}
