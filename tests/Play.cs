using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through the host as a player would, each test in a fresh player run: the static
/// state of the game, its stand-ins and the host is put back as at start-up.
/// </summary>
public abstract class Play
{
	protected StringWriter output = new StringWriter();

	// Every static field of the game, its stand-ins and the host as it was before the first run.
	static Dictionary<FieldInfo, object> initial;

	protected void Start(params string[] args)
	{
		Reset();
		Host.Start(args, output);
	}

	/// <summary>
	/// A whole player run as the start makes it, its saved values kept in FILE: the commands are its
	/// input. Returns what it printed.
	/// </summary>
	protected string Run(string file, string commands, params string[] args)
	{
		Reset();
		PlayerPrefs.file = file;
		int from = output.GetStringBuilder().Length;
		Host.Run(args, new StringReader(commands), output);
		return output.ToString().Substring(from);
	}

	static void Reset()
	{
		if (initial == null) {
			initial = new Dictionary<FieldInfo, object>();
			foreach (Assembly assembly in new[] { typeof(GameMenu).Assembly, typeof(Host).Assembly })
				foreach (Type type in assembly.GetTypes())
					if (!type.ContainsGenericParameters) {
						RuntimeHelpers.RunClassConstructor(type.TypeHandle);
						foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!field.IsLiteral && !field.IsInitOnly)
								initial[field] = field.GetValue(null);
					}
		}
		// Collections start empty; everything else gets its first value back.
		foreach (KeyValuePair<FieldInfo, object> field in initial)
			field.Key.SetValue(null, field.Value is IEnumerable && field.Value.GetType().IsGenericType ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
	}

	/// <summary>
	/// Runs the commands, one a line, and returns what they printed.
	/// </summary>
	protected string Do(string commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string line in commands.Split('\n'))
			Host.Execute(line);
		return output.ToString().Substring(from);
	}

	protected static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
