/*
 * Resolves serialized type names through a dictionary and ignores the assembly name. An unknown
 * name makes the dictionary lookup throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;

namespace drataVio.core.actions {
public class Binder : System.Runtime.Serialization.SerializationBinder {

	private readonly Dictionary<string, Type> _mappings;
	
	
	public Binder() : this(new Dictionary<string, Type>()) {
	}
	
	public Binder(Dictionary<string, Type> mappings) {
		_mappings = mappings;
	}
	
	public override Type BindToType(string assemblyName, string typeName) {
		return _mappings[typeName];
	}
}
}
