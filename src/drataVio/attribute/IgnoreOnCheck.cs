/*
 * Marker attribute for fields and properties that is inherited and carries no data.
 */
using System;

namespace drataVio.attribute {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public class IgnoreOnCheck : Attribute {
    }
}
