// The host's commands: what a player does on the device, and "show" for what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Each command writes at least one line to the shared writer, except blank and "#" lines. A
	/// script can therefore check the reply after every step.
	/// </summary>
	public class Commands
	{
		readonly TextWriter output;

		public Commands(TextWriter output)
		{
			this.output = output;
		}

		// Runs one command line; false once the run should end.
		public bool Execute(string line)
		{
			// The line splits into at most three words: the verb, a first argument, and the rest.
			// For example, "type Seed 12 34" gives "type", "Seed", "12 34". The plain argument
			// below is still the whole remainder after the verb.
			string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return true;
			string argument = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
			switch (words[0])
			{
				case "show":
					Show();
					break;
				case "click":
					Click(argument);
					break;
				case "tap":
					Press("jump");
					output.WriteLine("tap");
					break;
				// The guarded cases must come before the bare "hold" and "release". With a target
				// the pointer is used; without one, the jump button is held or let go.
				case "hold" when argument.Length > 0:
				case "release" when argument.Length > 0:
					output.WriteLine(Pointer.Press(argument, words[0] == "hold"));
					break;
				case "hold":
					Engine.SetButton("jump", true);
					Engine.Step();
					output.WriteLine("hold");
					break;
				case "release":
					Engine.SetButton("jump", false);
					Engine.Step();
					output.WriteLine("release");
					break;
				case "press":
					Press(argument);
					output.WriteLine("pressed " + argument);
					break;
				case "back":
					Press("back");
					Engine.Wait(1f);
					output.WriteLine("back");
					break;
				case "wait":
					// A malformed number throws out of Execute here, because nothing catches it.
					float seconds = float.Parse(argument, CultureInfo.InvariantCulture);
					Engine.Wait(seconds);
					output.WriteLine("waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
					break;
				case "frames":
					int frames = int.Parse(argument, CultureInfo.InvariantCulture);
					Engine.Step(frames);
					output.WriteLine("ran " + frames + " frames");
					break;
				case "type":
					Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : "");
					break;
				case "toggle":
					Toggle toggle = Find<Toggle>(argument);
					if (Report(toggle, argument))
					{
						Engine.Click(toggle.gameObject);
						Engine.Wait(0.5f);
						output.WriteLine("toggled " + argument + " " + (toggle.isOn ? "on" : "off"));
					}
					break;
				case "slide":
					Slider slider = Find<Slider>(words.Length > 1 ? words[1] : "");
					if (Report(slider, words.Length > 1 ? words[1] : ""))
					{
						// When no value is given, the slider is set to 0.
						slider.value = float.Parse(words.Length > 2 ? words[2] : "0", CultureInfo.InvariantCulture);
						Engine.Step();
						output.WriteLine("slid " + words[1] + " to " + slider.value.ToString(CultureInfo.InvariantCulture));
					}
					break;
				case "call":
					Calls.Call(argument, output);
					break;
				case "focus":
					AudioShow.Focus(argument != "off", output);
					break;
				case "quit":
					return false;
				default:
					// Unknown verbs go to China, then to Utilities. Each returns true only when it
					// handled the verb.
					if (!China.Command(words[0], argument, output) && !Utilities.Command(words[0], argument, output))
						output.WriteLine("unknown command: " + words[0]);
					break;
			}
			// A quit that the game itself requests also ends the run, after this command's output
			// has been written.
			return !Engine.quitRequested;
		}

		public void Quit()
		{
			// Application.Quit is called only when the game has not already asked to quit.
			// Engine.Reset runs in both cases.
			if (!Engine.quitRequested)
				Application.Quit();
			Engine.Reset();
			output.WriteLine("quit");
		}

		/// <summary>
		/// The button is down for one frame and up for the next, so the game sees both the press
		/// and the release.
		/// </summary>
		static void Press(string button)
		{
			Engine.SetButton(button, true);
			Engine.Step();
			Engine.SetButton(button, false);
			Engine.Step();
		}

		void Click(string name)
		{
			GameObject target = FindClickable(name);
			if (target == null)
			{
				output.WriteLine("no clickable " + name);
				return;
			}
			Engine.Click(target);
			Engine.Wait(1f);
			output.WriteLine("clicked " + name);
		}

		void Type(string name, string text)
		{
			InputField field = Find<InputField>(name);
			if (!Report(field, name))
				return;
			field.text = text;
			// Setting text alone does not raise onEndEdit. Raising it makes listeners run as if
			// the player had confirmed the entry.
			field.onEndEdit.Invoke(text);
			Engine.Step();
			output.WriteLine("typed " + text + " into " + name);
		}

		bool Report(UnityEngine.Object found, string name)
		{
			if (found == null)
				output.WriteLine("no " + name);
			return found != null;
		}

		void Show()
		{
			output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
			foreach (PanelManager layer in UnityEngine.Object.FindObjectsOfType<PanelManager>())
				output.WriteLine(layer.name + ": " + (layer.CurrentlyOpen != null ? layer.CurrentlyOpen.name : "-"));
			if (WaitingBlocker.Instance != null && WaitingBlocker.Instance.IsWaiting)
				output.WriteLine("waiting");
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				// Text inside a button or other Selectable is skipped here, because Label prints
				// it with its button.
				if (text.text.Length > 0 && text.GetComponentInParent<Selectable>() == null)
					output.WriteLine("text " + text.name + ": " + text.text);
			}
			List<string> buttons = new List<string>();
			foreach (GameObject go in Clickables())
				buttons.Add(Label(go));
			output.WriteLine("buttons: " + string.Join(", ", buttons));
			AudioShow.Print(output);
		}

		static string Label(GameObject go)
		{
			List<string> texts = new List<string>();
			foreach (Text text in go.GetComponentsInChildren<Text>())
			{
				if (text.text.Length > 0)
					texts.Add(text.text);
			}
			Selectable selectable = go.GetComponent<Selectable>();
			// The suffix shows the control's state, for example "Music on [Music]" for a toggle
			// that is on, the value for a slider, or the quoted text for an input field.
			string state = selectable is Toggle toggle ? (toggle.isOn ? " on" : " off") : selectable is Slider slider ? " " + slider.value.ToString(CultureInfo.InvariantCulture) : selectable is InputField field ? " \"" + field.text + "\"" : "";
			return go.name + state + (texts.Count > 0 ? " [" + string.Join(" ", texts) + "]" : "");
		}

		// What a player can press now: active objects taking clicks (buttons that are interactable);
		// an open popup covers the rest.
		static List<GameObject> Clickables()
		{
			List<GameObject> found = new List<GameObject>();
			foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				// Buttons and toggles take pointer clicks; sliders and input fields are kept
				// alongside them.
				if (!(behaviour is IPointerClickHandler) && !(behaviour is Slider) && !(behaviour is InputField))
					continue;
				// The check reads as (a non-interactable Selectable) or (a disabled or inactive
				// behaviour). Either one drops the object.
				if (behaviour.GetComponent<Selectable>() is Selectable selectable && !selectable.IsInteractable() || !behaviour.isActiveAndEnabled)
					continue;
				// An object carrying several handlers is listed only once.
				if (!found.Contains(behaviour.gameObject))
					found.Add(behaviour.gameObject);
			}
			MenuPanel popup = OpenPopup();
			if (popup != null)
				found.RemoveAll(go => !go.transform.IsChildOf(popup.transform));
			return found;
		}

		static MenuPanel OpenPopup()
		{
			// The first MenuSystem whose popup layer has a panel open decides which popup is on
			// top.
			foreach (MenuSystem system in UnityEngine.Object.FindObjectsOfType<MenuSystem>())
			{
				if (system.popupLayer.CurrentlyOpen != null)
					return system.popupLayer.CurrentlyOpen;
			}
			return null;
		}

		// By the object's name or by the text it shows.
		static GameObject FindClickable(string name)
		{
			foreach (GameObject go in Clickables())
			{
				if (Matches(go, name))
					return go;
			}
			return null;
		}

		static T Find<T>(string name) where T : Component
		{
			// Unlike Click, Find ignores popups and interactability. It returns the first match in
			// FindObjectsOfType order.
			foreach (T component in UnityEngine.Object.FindObjectsOfType<T>())
			{
				if (Matches(component.gameObject, name))
					return component;
			}
			return null;
		}

		static bool Matches(GameObject go, string name)
		{
			// The object's own name is tried first, then the text of any child, both ignoring
			// case.
			if (string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
				return true;
			foreach (Text text in go.GetComponentsInChildren<Text>())
			{
				if (string.Equals(text.text, name, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}
	}
}
