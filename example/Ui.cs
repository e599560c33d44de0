using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The UI the scene files would hold: panels, buttons whose onClick is saved with the scene (persistent listeners), texts, images.
public static class Ui
{
    public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

    public static Sprite[] Sprites(string prefix, int n)
    {
        var s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = Sprite(prefix + i);
        return s;
    }

    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var img = Node(name, parent, x, y, active).AddComponent<Image>();
        img.sprite = Sprite(name);
        return img;
    }

    public static GameObject Panel(string name, Transform parent, bool active = true, float x = 0, float y = 0) => Image(name, parent, x, y, active).gameObject;

    public static Text Text(string name, Transform parent, string text, float x = 0, float y = 0, bool active = true)
    {
        var t = Node(name, parent, x, y, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0, bool active = true)
    {
        var b = Image(name, parent, x, y, active).gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddPersistentListener(onClick);
        return b;
    }

    public static Button ButtonWith<T>(string name, Transform parent, UnityAction<T> onClick, T arg, float x = 0, float y = 0)
    {
        var b = Button(name, parent, null, x, y);
        b.onClick.AddPersistentListener(onClick, arg);
        return b;
    }

    // A button that opens (show = true) or closes a panel, as an inspector-wired GameObject.SetActive.
    public static Button Toggle(string name, Transform parent, GameObject panel, bool show, float x = 0, float y = 0) => ButtonWith<bool>(name, parent, panel.SetActive, show, x, y);

    // A coin counter: icon (child 0, where flying coins land) and the count Text (child 1).
    public static T Counter<T>(T counter, string name) where T : Component
    {
        Image(name + "Icon", counter.transform);
        counter.gameObject.AddComponent<ShowCoin>().CoinText = Text(name + "Text", counter.transform, "0");
        return counter;
    }

    // A prefab, inactive unless said otherwise (the game activates its clones after setting them up).
    public static T Asset<T>(T obj, bool active = false) where T : Component => Asset(obj.gameObject, active).GetComponent<T>();
    public static GameObject Asset(GameObject go, bool active = false)
    {
        go.SetActive(active);
        return EngineHost.Asset(go);
    }
}

// Names the buttons a generator makes at run time after their order (prefix + index), so a user can click each one.
public class NameChildren : MonoBehaviour
{
    public string prefix;
    void Update()
    {
        int i = 0;
        foreach (Transform t in transform) t.name = prefix + i++;
    }
}
