// Stand-in for the native popups plugin (device dialog, not here): the dialog is drawn as engine objects whose buttons call back.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TheNextFlow.UnityPlugins
{
	public static class MobileNativePopups
	{
		public static void OpenAlertDialog(string title, string message, string button, Action action)
		{
			Open(title, message, new[] { button }, new[] { action });
		}

		public static void OpenAlertDialog(string title, string message, string button1, string button2, Action action1, Action action2)
		{
			Open(title, message, new[] { button1, button2 }, new[] { action1, action2 });
		}

		public static void OpenAlertDialog(string title, string message, string button1, string button2, string button3,
			Action action1, Action action2, Action action3)
		{
			Open(title, message, new[] { button1, button2, button3 }, new[] { action1, action2, action3 });
		}

		// A root "NativeDialog" with a Text for title and message and one Button per label; a press calls its
		// callback and closes the dialog.
		static void Open(string title, string message, string[] labels, Action[] actions)
		{
			EngineHost.Print("[dialog] " + title + " | " + message + " | " + string.Join(" / ", labels));
			var root = new GameObject("NativeDialog");
			UnityEngine.Object.DontDestroyOnLoad(root);
			var text = new GameObject("Message");
			text.transform.SetParent(root.transform);
			text.AddComponent<Text>().text = title + " " + message;
			for (int i = 0; i < labels.Length; i++) AddButton(root, labels[i], actions[i]);
		}

		static void AddButton(GameObject root, string label, Action action)
		{
			var go = new GameObject(label);
			go.transform.SetParent(root.transform);
			go.AddComponent<Button>().onClick.AddListener(() =>
			{
				if (!root.activeSelf) return;
				root.SetActive(false);
				UnityEngine.Object.Destroy(root);
				EngineHost.Print("[dialog] pressed " + label);
				if (action != null) action();
			});
		}
	}
}
