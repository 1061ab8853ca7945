using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Binds saved type names to this build's types whatever assembly version (or game assembly
/// name) wrote them, so saves of earlier builds still load. Only the types a save holds are bound;
/// any other name is refused.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		Type type = Type.GetType(typeName + ", " + assemblyName, FindAssembly, FindType, false);
		if (!IsSaved(type))
			throw new SerializationException("Not a type of the save: " + typeName);

		return type;
	}

	/// <summary>
	/// The inventory, its values and the generic collections that hold them.
	/// </summary>
	private static bool IsSaved(Type type)
	{
		if (type == null)
			return false;
		if (type.IsArray)
			return IsSaved(type.GetElementType());
		if (type.IsGenericType)
			return type.Namespace == "System.Collections.Generic" && Array.TrueForAll(type.GetGenericArguments(), IsSaved);

		return type == typeof(PlayerInventory) || type == typeof(Dispatcher.Messages) || type == typeof(string) || type == typeof(int);
	}

	/// <summary>
	/// A loaded assembly of the same simple name, else one that loads by it, else the game's.
	/// </summary>
	private static Assembly FindAssembly(AssemblyName name)
	{
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			if (a.GetName().Name == name.Name)
				return a;
		}

		try
		{
			return Assembly.Load(new AssemblyName(name.Name));
		}
		catch (Exception)
		{
			return typeof(VersionDeserializationBinder).Assembly;
		}
	}

	private static Type FindType(Assembly assembly, string name, bool ignoreCase)
	{
		Type type = assembly == null ? null : assembly.GetType(name, false, ignoreCase);
		if (type == null)
			type = Type.GetType(name, false, ignoreCase);

		return type;
	}
}
