// The tests' start: a fresh data folder and fresh static state for each test, then the game as the host program joins it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// each test gets its own data folder under the temp path and the game's static fields as they were
/// at first load; tests run one at a time, by the assembly attribute, since these statics and the
/// engine host are shared.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "volleyball-tests", Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();

	// the game's static fields as at its start, taken before the first test runs
	static readonly (FieldInfo field, object value)[] initial = typeof(PlayingData).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, Copy(f.GetValue(null)))).ToArray();

	/// <summary>
	/// arrays are cloned shallowly and generic lists and dictionaries rebuilt from the old one; any
	/// other object is shared as is, so a change made inside it carries into later tests.
	/// </summary>
	static object Copy(object value)
	{
		if (value is Array array)
			return array.Clone();
		// only generic collections are rebuilt, through the constructor that takes the collection
		// to copy.
		if ((value is System.Collections.IList || value is System.Collections.IDictionary) && value.GetType().IsGenericType)
			return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	protected GameTest()
	{
		// each test is a fresh program
		Fresh();
		// the host is reset only after the statics, on this test's own folder.
		EngineHost.Reset(data);
	}

	static void Fresh()
	{
		foreach ((FieldInfo field, object value) in initial)
			field.SetValue(null, Copy(value));
	}

	// Starts the game (the main menu) on the data folder as a fresh program, after the given PlayerPrefs presets.
	protected void Start(System.Action presets = null)
	{
		// reset again, so a second Start in one test begins like a restarted program; presets run
		// after it, else the reset would undo what they set.
		Fresh();
		presets?.Invoke();
		Scenes.Start(data);
	}

	protected void Do(params string[] commands)
	{
		foreach (string command in commands)
			Commands.Run(command, output);
	}

	protected string Show()
	{
		StringWriter screen = new StringWriter();
		Commands.Show(screen);
		return screen.ToString();
	}

	protected string Text(string name)
	{
		return Commands.Find(name).GetComponent<UILabel>().text;
	}

	protected bool Shown(string name)
	{
		GameObject go = Commands.Find(name);
		return go != null && go.activeInHierarchy;
	}

	public void Dispose()
	{
		// an exception the engine caught and counted fails the test even when every assertion
		// passed.
		Assert.Equal(0, EngineHost.ExceptionCount);
		// a folder still in use stays behind rather than failing the test.
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
