// Building blocks for the scenes and prefabs the host makes in code in place of the engine's asset
// files: UI nodes, labels, buttons, panels with their animator, blank art, and a filler that gives
// every inspector reference the builder left empty a placeholder child.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	static class Ui
	{
		public static RuntimeAnimatorController PanelController()
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController()
				.AddState("Closed", 0.25f).AddState("Open", 0.25f)
				.AddTransition("Closed", "Open", "Open", true)
				.AddTransition("Open", "Closed", "Open", false);
			c.defaultState = "Closed";
			return c;
		}

		public static GameObject Node(GameObject parent, string name, bool active = true)
		{
			GameObject go = Engine.CreateChild(parent, name);
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			return Node(parent, name).AddComponent<T>();
		}

		public static Text Label(GameObject parent, string name, string text = "")
		{
			Text label = Add<Text>(parent, name);
			label.text = text;
			return label;
		}

		public static Button Button(GameObject parent, string name, UnityAction onClick)
		{
			Button button = Add<Button>(parent, name);
			button.gameObject.AddComponent<ButtonController>();
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		// A panel made by the scene: inactive under its layer's canvas until a PanelManager opens it.
		public static T Panel<T>(GameObject canvas, string name) where T : MenuPanel
		{
			GameObject go = Node(canvas, name, false);
			go.AddComponent<Animator>().runtimeAnimatorController = PanelController();
			return go.AddComponent<T>();
		}

		public static Sprite Sprite(string name)
		{
			Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		// Gives each serialized reference left null a placeholder: a child holding the component
		// (filled in turn), a blank sprite, texture, material or font, or an empty array.
		public static void Fill(Component component)
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.IsDefined(typeof(HideInInspector), false) || field.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					object value = field.GetValue(component);
					if (value is UnityEngine.Object o ? o != null : value != null)
						continue;
					object placeholder = Placeholder(component.gameObject, field.Name, field.FieldType);
					if (placeholder != null)
						field.SetValue(component, placeholder);
				}
			}
		}

		static object Placeholder(GameObject owner, string name, Type type)
		{
			if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type == typeof(GameObject))
				return Node(owner, name);
			if (type == typeof(Transform) || type == typeof(RectTransform))
				return Node(owner, name).transform;
			if (type == typeof(Sprite))
				return Sprite(name);
			if (type == typeof(Texture) || type == typeof(Texture2D))
				return new Texture2D(4, 4);
			if (type == typeof(Material))
				return new Material((Shader)null);
			if (type == typeof(Font))
				return new Font(name);
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(MenuPanel).IsAssignableFrom(type))
				return null;
			if (type.Assembly != typeof(Component).Assembly && !Widgets.Contains(type))
				return null;
			Component child = Node(owner, name).AddComponent(type);
			if (child is Animator animator)
				animator.runtimeAnimatorController = new RuntimeAnimatorController();
			if (type.Assembly != typeof(Component).Assembly)
				Fill(child);
			return child;
		}

		// The game's own components that live inside a panel as a part of it, never as a prefab.
		static readonly HashSet<Type> Widgets = new HashSet<Type>
		{
			typeof(Subbuttons), typeof(CloudSaveIndicator), typeof(BackButtonController), typeof(LevelGrid),
			typeof(ProgressBar), typeof(DailyProgressPercent), typeof(DifficultyArrow), typeof(StageInfo),
			typeof(TutorialMessage), typeof(TapCircle), typeof(IngameMenuButton), typeof(DjDeck), typeof(HintController),
			typeof(ToggleButton), typeof(CoinDisplay), typeof(CharacterTextSwitchToChineese), typeof(ScrollRectSnap),
			typeof(CreditsController), typeof(CharacterSelectMachine), typeof(BallSpriteAnimation)
		};
	}
}
