/*
 * Saves and loads one object per file under Application.persistentDataPath with BinaryFormatter.
 * Load returns null when the file is missing or reading fails, logging the error. It resolves
 * types only through a binder limited to types allowed in save data, and Save replaces the file's
 * contents.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Serializer
{

	static string persistentFolder = Application.persistentDataPath;


	public static T Load<T>(string filename) where T : class
	{
		string path = persistentFolder + "/" + filename;
		if (File.Exists(path))
		{
			try
			{
				using (Stream stream = File.OpenRead(path))
				{
					BinaryFormatter bf = new BinaryFormatter();
					bf.Binder = new SaveDataBinder(typeof(T));
					// The as cast also yields null when the stored root object is of another type.
					return bf.Deserialize(stream) as T;
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
				return null;
			}
		}
		else
		{
			return null;
		}
	}

	public static void Save<T>(string filename, T data) where T : class
	{
		string path = persistentFolder + "/" + filename;
		// Create empties an existing file, so no old bytes are left after the new data.
		using (Stream stream = File.Create(path))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(stream, data);
		}
	}

	private sealed class SaveDataBinder : SerializationBinder
	{
		private readonly Type rootType;
		private readonly Assembly dataAssembly = typeof(Serializer).Assembly;

		public SaveDataBinder(Type rootType)
		{
			this.rootType = rootType;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// An unknown name or a type outside the rules throws, which Load catches and turns
			// into a null result.
			Type type = Type.GetType(Assembly.CreateQualifiedName(assemblyName, typeName), false);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("Type not allowed in save data: " + typeName);
			}
			return type;
		}

		/// <summary>
		/// Allowed types are the requested root type, primitives, enums, string, decimal, DateTime,
		/// arrays of allowed elements and types from this assembly. Generics need every argument
		/// allowed and must come from this assembly or System.Collections.Generic, so
		/// List&lt;int&gt; passes; delegates are refused.
		/// </summary>
		private bool IsAllowed(Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type == rootType || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
			{
				return true;
			}
			if (type.IsGenericType)
			{
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!IsAllowed(argument))
					{
						return false;
					}
				}
				return type.Assembly == dataAssembly || type.Namespace == "System.Collections.Generic";
			}
			return type.Assembly == dataAssembly;
		}
	}

}
