/*
 * Drives the game's scripts from text commands, one a line: Run hands each input line to Execute
 * until the input ends, then saves PlayerPrefs. Start must come first; it sends printed output to
 * the given writer, applies the options, registers the scene builders and loads the menu. Execute
 * splits a line into words and dispatches on the first one, and any error, a script's included, is
 * printed so the next line still runs. Move and Wait share the walks list: Move queues a timed
 * walk, and every frame of a later wait steps each queued walk before the engine's frame runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: builds and loads the scenes, runs frames at 30 a second inside
/// `wait`, and delivers the player's input read as commands, one a line.
/// </summary>
public static class Host
{
	// Objects walked by `move ... SECONDS`: where from, where to, frames done and frames in all.
	class Walk
	{
		public GameObject obj;
		public Vector3 from, to;
		public int frame, frames;
	}

	static List<Walk> walks = new List<Walk>();

	public static int Run(string[] args, TextReader input, TextWriter output)
	{
		Start(args, output);
		string line;
		while ((line = input.ReadLine()) != null)
			Execute(line);
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Options: --promo-list URL, --ads-list URL, --page URL, --facebook, --seed N.
	/// </summary>
	public static void Start(string[] args, TextWriter output)
	{
		Engine.Out = output;
		// Set before the options are read, so --seed overrides it and a run without it starts from
		// the same random state every time.
		UnityEngine.Random.seed = 1;
		for (int i = 0; i < args.Length; i++) {
			// An option given last gets the empty string as its value; options that take a value
			// skip it with i++, so it is never read as an option.
			string value = i + 1 < args.Length ? args[i + 1] : string.Empty;
			switch (args[i]) {
			case "--promo-list": Scenes.promoList = value; i++; break;
			case "--ads-list": Scenes.adsList = value; i++; break;
			case "--page": Application.absoluteURL = value; i++; break;
			case "--seed": UnityEngine.Random.seed = int.Parse(value); i++; break;
			case "--facebook": FB.RunningInCanvas = true; break;
			default: Engine.Print("Error: unknown option '" + args[i] + "'"); break;
			}
		}
		Scenes.Register();
		Engine.LoadScene("MainMenu");
	}

	public static void Execute(string line)
	{
		// A null separator splits on any whitespace and empty entries are dropped, so runs of
		// spaces count as one gap and a blank line gives no words.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		try {
			switch (words[0]) {
			case "wait": Wait(Number(words, 1)); break;
			case "send":
				// Words after the method name are joined back with single spaces into one string,
				// so "send Obj Say a   b" passes "a b"; with no such words the argument is null.
				Find(words, 1).SendMessage(Word(words, 2), words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
				break;
			case "slide": Need<UISlider>(Find(words, 1)).value = Number(words, 2); break;
			case "enter": Enter(Find(words, 1), Need<Collider>(Find(words, 2))); break;
			// Without SECONDS, or with 0, the object jumps to the point at once.
			case "move": Move(Find(words, 1), new Vector3(Number(words, 2), Number(words, 3), Number(words, 4)), words.Length > 5 ? Number(words, 5) : 0); break;
			case "ground": Need<CharacterController>(Find(words, 1)).isGrounded = bool.Parse(Word(words, 2)); break;
			case "shoot": Shoot(Word(words, 1), words.Length > 2 ? words[2] : "AP_FastHit"); break;
			case "show":
				if (words.Length > 1) ShowObject(Find(words, 1, true));
				else Show();
				break;
			default: throw new ArgumentException("unknown command '" + words[0] + "'");
			}
		}
		catch (Exception e) {
			// Errors thrown inside code called through reflection arrive wrapped in
			// TargetInvocationException; the inner exception carries the script's own message.
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Engine.Print("Error: " + e.Message);
		}
	}

	static string Word(string[] words, int index)
	{
		if (index >= words.Length)
			throw new ArgumentException("'" + words[0] + "' needs more words");
		return words[index];
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same under any system locale; a word that is no
	/// number throws FormatException, which Execute prints.
	/// </summary>
	static float Number(string[] words, int index)
	{
		return float.Parse(Word(words, index), CultureInfo.InvariantCulture);
	}

	static T Need<T>(GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		if (component == null)
			throw new ArgumentException("'" + obj.name + "' has no " + typeof(T).Name);
		return component;
	}

	/// <summary>
	/// An active object by name or "Parent/Child" path; with inactive, any live object of that name.
	/// </summary>
	static GameObject Find(string[] words, int index, bool inactive = false)
	{
		string name = Word(words, index);
		GameObject obj = GameObject.Find(name);
		if (obj == null && inactive)
			obj = Engine.Objects.FirstOrDefault(o => o != null && o.name == name);
		if (obj == null)
			throw new ArgumentException("no object '" + name + "'");
		return obj;
	}

	// Disabled colliders touch nothing, as in the physics.
	static void Enter(GameObject trigger, Collider other)
	{
		Collider own = trigger.GetComponent<Collider>();
		if (other.enabled && (own == null || own.enabled))
			trigger.SendMessage("OnTriggerEnter", other);
	}

	static void Wait(float seconds)
	{
		// With 1/30 s frames, wait 0.5 runs 15 frames; a wait shorter than half a frame, or
		// negative, runs none.
		int frames = Mathf.RoundToInt(seconds / Engine.FrameTime);
		for (int i = 0; i < frames; i++) {
			// Iterates a copy because finished walks are removed from the list inside the loop.
			foreach (Walk walk in walks.ToArray()) {
				walk.frame++;
				// A destroyed object is skipped but its walk still counts up and is dropped; after
				// 5 of 15 frames the object stands a third of the way.
				if (walk.obj != null)
					walk.obj.transform.position = Vector3.Lerp(walk.from, walk.to, (float)walk.frame / walk.frames);
				if (walk.frame >= walk.frames)
					walks.Remove(walk);
			}
			Engine.Frame();
		}
	}

	static void Move(GameObject obj, Vector3 to, float seconds)
	{
		// A new move replaces any walk the object already has, and the next walk starts from where
		// the object is now.
		walks.RemoveAll(w => w.obj == obj);
		int frames = Mathf.RoundToInt(seconds / Engine.FrameTime);
		if (frames <= 0)
			obj.transform.position = to;
		else
			walks.Add(new Walk { obj = obj, from = obj.transform.position, to = to, frames = frames });
	}

	/// <summary>
	/// The gun and bullet's part: a bullet flies from the player to PART ("Deer/Head": a living
	/// deer's head), the action camera's preset sees it coming, and PART's hitter takes the hit.
	/// </summary>
	static void Shoot(string partPath, string presetName)
	{
		// Only the first and last segments count: the parent's name and the part's own name.
		string[] path = partPath.Split('/');
		GameObject part = null;
		foreach (GameObject obj in Engine.Objects.ToArray())
			if (obj != null && obj.activeInHierarchy && obj.name == path[path.Length - 1]
				&& (path.Length == 1 || obj.transform.parent != null && obj.transform.parent.name == path[0])) {
				AS_BulletHiter h = obj.GetComponent<AS_BulletHiter>();
				Enemy enemy = h != null && h.RootObject != null ? h.RootObject.GetComponent<Enemy>() : null;
				// The first match is kept as a fallback and a part whose Enemy is alive replaces
				// it; the loop stops at the first part with no Enemy or a living one. So with a
				// dead deer listed before a living one, "Deer/Head" picks the living deer's head;
				// if every match is dead, the first stays.
				if (part == null || enemy != null && !enemy.isDead)
					part = obj;
				if (enemy == null || !enemy.isDead)
					break;
			}
		if (part == null)
			throw new ArgumentException("no object '" + partPath + "'");
		AS_BulletHiter hiter = Need<AS_BulletHiter>(part);
		GameObject target = hiter.RootObject != null ? hiter.RootObject : part;
		AS_ActionCamera camera = UnityEngine.Object.FindObjectOfType(typeof(AS_ActionCamera)) as AS_ActionCamera;
		// The preset is picked by class name among the components of the first action camera
		// found; no camera also gives the no-preset error.
		AS_ActionPreset preset = camera == null ? null : camera.GetComponents<AS_ActionPreset>().FirstOrDefault(p => p.GetType().Name == presetName);
		if (preset == null)
			throw new ArgumentException("no preset '" + presetName + "'");

		GameObject bullet = new GameObject("Bullet");
		AS_Bullet shot = bullet.AddComponent<AS_Bullet>();
		Vector3 from = GameObject.Find("Player").transform.position, to = target.transform.position;
		bullet.transform.position = from;
		bullet.transform.LookAt(to);
		// The calls follow a bullet's flight: fired from the player, detected twice, moved onto
		// the target, hit, then reported as hit before the bullet is destroyed.
		preset.Shoot(bullet);
		preset.FirstDetected(target, bullet, hiter);
		preset.TargetDetected(target, bullet, hiter);
		bullet.transform.position = to;
		RaycastHit hit = new RaycastHit();
		hit.point = to;
		// The normal points back toward the shooter; the distance is the straight line from player
		// to target.
		hit.normal = (from - to).normalized;
		hit.distance = Vector3.Distance(from, to);
		hiter.OnHit(hit, shot);
		preset.TargetHited(target, bullet, hiter);
		UnityEngine.Object.Destroy(bullet);
	}

	static void Show()
	{
		Engine.Print(string.Format(CultureInfo.InvariantCulture,
			"Scene: {0}  time: {1:0.##}  timeScale: {2:0.##}  quality: {3}  fog: {4}  lockCursor: {5}",
			Application.loadedLevelName, Time.time, Time.timeScale, QualitySettings.GetQualityLevel(),
			RenderSettings.fog, Screen.lockCursor));
		// Only active root objects start a tree; ShowTree skips each inactive child together with
		// everything below it.
		foreach (GameObject obj in Engine.Objects.ToArray())
			if (obj != null && obj.activeInHierarchy && obj.transform.parent == null)
				ShowTree(obj.transform, "  ");
	}

	static void ShowTree(Transform t, string indent)
	{
		string components = string.Join(", ", t.gameObject.GetComponents<Component>()
			.Where(c => !(c is Transform)).Select(c => c.GetType().Name));
		Engine.Print(indent + t.name + (components.Length > 0 ? " [" + components + "]" : string.Empty));
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				ShowTree(child, indent + "  ");
	}

	static void ShowObject(GameObject obj)
	{
		Engine.Print(obj.name + ": active " + obj.activeInHierarchy + ", layer " + obj.layer
			+ ", position " + obj.transform.position + ", rotation " + obj.transform.eulerAngles);
		foreach (Component c in obj.GetComponents<Component>()) {
			if (c is Transform)
				continue;
			Engine.Print("  " + c.GetType().Name + ":");
			// Climbs the script's classes while they come from its own assembly and not
			// UnityEngine, so game fields show but Unity's do not; names with '<', which C# source
			// cannot declare, such as those behind auto-properties, are left out.
			for (Type type = c.GetType(); type != null && type.Assembly == c.GetType().Assembly && type.Namespace != "UnityEngine"; type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.Name.Contains("<"))
						Engine.Print("    " + field.Name + " = " + Format(field.GetValue(c)));
			// Public properties come only from UnityEngine classes other than Component and
			// Object, without indexers, so a built-in component such as a Collider shows its
			// settings.
			foreach (PropertyInfo property in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
				if (property.DeclaringType.Namespace == "UnityEngine" && property.DeclaringType != typeof(Component)
					&& property.DeclaringType != typeof(UnityEngine.Object) && property.GetIndexParameters().Length == 0)
					Engine.Print("    " + property.Name + " = " + Format(property.GetValue(c)));
		}
	}

	static string Format(object value)
	{
		// Tested before null: a destroyed Unity object is no null reference but tests false, and
		// prints as null.
		if (value is UnityEngine.Object)
			return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
		if (value == null)
			return "null";
		// Strings are IEnumerable too, so they are caught first to print quoted rather than as a
		// list of characters.
		if (value is string)
			return "\"" + value + "\"";
		// At most three decimals: 0.12345 prints 0.123 and 2.0 prints 2.
		if (value is float || value is double)
			return ((IFormattable)value).ToString("0.###", CultureInfo.InvariantCulture);
		// Items go back through Format, so a float array {1, 0.5} prints [1, 0.5] and nested lists
		// nest.
		if (value is IEnumerable)
			return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
