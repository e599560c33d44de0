// World objects of the scenes: the main and liquid cameras, sprites, boxes and bodies.
using UnityEngine;

public static class World
{
    static Sprite sprite;

    /// <summary>
    /// The 64x64 sprite is created on the first call and then shared by every sprite object.
    /// </summary>
    public static Sprite Sprite() => sprite ? sprite : sprite = UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

    /// <summary>
    /// Both cameras sit at z = -10, behind the scene objects at z = 0. The main camera's
    /// orthographic size of 5 shows 10 world units of height. Its UICamera gets the liquid camera
    /// and a material built from the "Liquid" shader.
    /// </summary>
    public static void Cameras()
    {
        var liquid = Obj("LiquidCamera", null, 0, 0, "LiquidCamera");
        liquid.transform.position = new Vector3(0, 0, -10);
        var lc = liquid.AddComponent<Camera>();
        liquid.AddComponent<BlurController>().iterations = 5;
        var main = Obj("Main Camera", null, 0, 0, "MainCamera");
        main.transform.position = new Vector3(0, 0, -10);
        var cam = main.AddComponent<Camera>();
        cam.orthographic = true; cam.orthographicSize = 5;
        var ui = main.AddComponent<UICamera>();
        ui._material = new Material(Shader.Find("Liquid")) { name = "LiquidMaterial" };
        ui._liquidCamera = lc;
    }

    public static GameObject Obj(string name, Transform parent, float x, float y, string tag = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        // The position is local, so for a child, x and y are offsets from the parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Sprite(string name, Transform parent, float x, float y, float w, float h, string tag = null)
    {
        var go = Obj(name, parent, x, y, tag);
        go.AddComponent<SpriteRenderer>().sprite = Sprite();
        // The size is set through the scale, so children placed under this object are scaled along
        // with it.
        go.transform.localScale = new Vector3(w, h, 1);
        return go;
    }

    // A sprite with a unit box collider (scaled to w x h); body: null = none, false = kinematic, true = dynamic.
    public static GameObject Box(string name, Transform parent, float x, float y, float w, float h, string tag = null, bool? body = null, bool trigger = false)
    {
        var go = Sprite(name, parent, x, y, w, h, tag);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        if (body != null) Body(go, body.Value);
        return go;
    }

    public static Rigidbody2D Body(GameObject go, bool dynamic)
    {
        // An existing Rigidbody2D is reused, so a second call only changes the kinematic flag;
        // false means kinematic.
        var rb = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
        rb.isKinematic = !dynamic;
        return rb;
    }
}
