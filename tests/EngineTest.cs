using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Engine state is static, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and fresh game statics, and reads the log lines it wrote.
/// </summary>
public abstract class EngineTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();

	protected EngineTest()
	{
		EngineHost.Reset();
		// Static references the game keeps to its objects and listeners die with the old scene.
		foreach (var type in typeof(Game).Assembly.GetTypes())
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly && !type.IsGenericTypeDefinition
					&& (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || typeof(Delegate).IsAssignableFrom(field.FieldType)
						|| field.FieldType.IsEnum || field.FieldType == typeof(bool)))
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		typeof(ClerkGame).GetField("Localization", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Dictionary<int, string>());
		typeof(ClerkGame).GetField("currentLanguage", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, string.Empty);
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	protected string Log { get { return log.ToString(); } }

	/// <summary>An inactive object, to be filled and then activated as a loaded level would.</summary>
	protected static GameObject Inactive(string name, Transform parent = null, bool ui = false)
	{
		var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	protected static void Frames(int count, float deltaTime = 1f / 60f)
	{
		for (int i = 0; i < count; i++) EngineHost.Frame(deltaTime);
	}
}
