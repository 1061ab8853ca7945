using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Binds saved type names to this build's types whatever assembly version (or game assembly
/// name) wrote them, so saves of earlier builds still load.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		return Type.GetType(typeName + ", " + assemblyName, FindAssembly, FindType, false);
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
