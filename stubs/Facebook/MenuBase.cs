// Stand-in for the Facebook SDK's example test-menu base (not rebuilt): the GUI drawn as engine objects the host clicks.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		readonly Dictionary<string, bool> clicked = new Dictionary<string, bool>();
		readonly Dictionary<string, UnityEngine.UI.Text> texts = new Dictionary<string, UnityEngine.UI.Text>();

		protected abstract void GetGui();

		// What OnGUI would do each frame.
		protected virtual void Update() { GetGui(); }

		GameObject Child(string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(transform);
			return go;
		}

		void Show(string key, string text)
		{
			UnityEngine.UI.Text t;
			if (!texts.TryGetValue(key, out t)) texts[key] = t = Child(key).AddComponent<UnityEngine.UI.Text>();
			t.text = text;
		}

		protected void LabelAndTextField(string label, ref string text) { Show(label, label + text); }

		// A child Button named by the label; true once after each click.
		protected bool Button(string label)
		{
			if (!clicked.ContainsKey(label))
			{
				clicked[label] = false;
				Child(label).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => clicked[label] = true);
			}
			bool was = clicked[label];
			clicked[label] = false;
			return was;
		}

		protected void HandleResult(IResult result)
		{
			string text = result == null ? "Null Response"
				: !string.IsNullOrEmpty(result.Error) ? "Error - " + result.Error
				: result.Cancelled ? "Cancelled - " + result.RawResult
				: "Success - " + result.RawResult;
			Show("Result", "Result: " + text);
		}
	}
}
