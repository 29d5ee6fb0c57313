// A finger held on and lifted from any object by its name, for what reads the press's length
// (pointer down and up handlers) rather than a click.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	static class Pointer
	{
		public static string Press(string name, bool down)
		{
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			{
				if (go.name != name || !go.activeInHierarchy)
					continue;
				PointerEventData data = new PointerEventData(EventSystem.current);
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				{
					if (down && behaviour is IPointerDownHandler press)
						press.OnPointerDown(data);
					else if (!down && behaviour is IPointerUpHandler lift)
						lift.OnPointerUp(data);
				}
				Engine.Step();
				return (down ? "holding " : "released ") + name;
			}
			return "no " + name;
		}
	}
}
