// The start's scene builder: what a Unity scene or prefab file holds, built by hand. A scene or
// prefab entry names its root scripts; their serialized fields are filled with blank placeholder
// objects (a child named after the field, under a holder of its own named [field]; array and list
// elements field[i] side by side under one holder); the entry then sets what the code reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Build
{
    /// <summary>Arrays and lists the scene file leaves empty get this many placeholders.</summary>
    const int DefaultCount = 4;

    static readonly Dictionary<GameObject, Type[]> scriptsOf = new Dictionary<GameObject, Type[]>();

    /// <summary>Starts a scene or prefab root holding the given scripts, inactive until Done.</summary>
    public static GameObject Root(string name, params Type[] scripts)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        foreach (Type t in scripts) root.AddComponent(t);
        scriptsOf[root] = scripts;
        return root;
    }

    /// <summary>Fills the root scripts' empty serialized fields; sizes[field] sets a list's length, types[field] a placeholder's component.</summary>
    public static void Fill(GameObject root, Dictionary<string, int> sizes = null, Dictionary<string, Type> types = null)
    {
        var filler = new Filler(root, sizes ?? new Dictionary<string, int>(), types ?? new Dictionary<string, Type>());
        foreach (Type t in scriptsOf[root]) filler.FillObject(root.GetComponent(t), root.transform);
    }

    /// <summary>What every scene holds besides its scripts: the Camera and the scene's AudioPlayer.</summary>
    public static void SceneBasics(string name, int bgmCount, int seCount)
    {
        new GameObject("Main Camera", typeof(Camera));
        GameObject audio = new GameObject("AudioPlayer");
        audio.SetActive(false);
        AudioPlayer player = audio.AddComponent<AudioPlayer>();
        player.bgm = Clips(name + " BGM ", bgmCount);
        player.se = Clips(name + " SE ", seCount);
        audio.SetActive(true);
    }

    public static AudioClip[] Clips(string prefix, int count) =>
        Enumerable.Range(0, count).Select(i => AudioClip.Create(prefix + i, 44100, 1, 44100, false)).ToArray();

    public static Sprite Sprite(string name)
    {
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>A blank UI object: RectTransform, a graphic, CanvasGroup, Canvas and Shadow.</summary>
    public static GameObject Placeholder(string name, Type type, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        if (typeof(Text).IsAssignableFrom(type)) go.AddComponent<Text>();
        else go.AddComponent<Image>();
        foreach (Type t in new[] { typeof(CanvasGroup), typeof(Canvas), typeof(Shadow) })
        {
            if (go.GetComponent(t) == null) go.AddComponent(t);
        }
        if (typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) == null) go.AddComponent(type);
        if (typeof(GAFMovieClip).IsAssignableFrom(type)) go.SetActive(false);
        if (go.GetComponent<ScrollRect>() is ScrollRect scroll) scroll.content = Placeholder("content", typeof(RectTransform), go.transform).GetComponent<RectTransform>();
        return go;
    }

    /// <summary>Adds an Animator playing one clip of the given length, with its clip events.</summary>
    public static Animator Animate(GameObject go, float length, bool loop, params AnimationEvent[] events)
    {
        Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        a.clipLength = length;
        a.loop = loop;
        a.events = events.ToList();
        return a;
    }

    /// <summary>A clip event calling method at time, with value as its float or int argument.</summary>
    public static AnimationEvent Event(float time, string method, float value = 0f) =>
        new AnimationEvent { time = time, functionName = method, floatParameter = value, intParameter = (int)value };

    /// <summary>A DOTweenAnimation on the object, set up the way the scene file holds it.</summary>
    public static DOTweenAnimation Tween(GameObject go, DOTweenAnimationType type, float duration, Vector3 endValue, int loops = 1)
    {
        var anim = go.GetComponent<DOTweenAnimation>() ?? go.AddComponent<DOTweenAnimation>();
        anim.animationType = type;
        anim.duration = duration;
        anim.endValueV3 = endValue;
        anim.loops = loops;
        anim.loopType = LoopType.Yoyo;
        return anim;
    }

    /// <summary>Option balloons as the scene holds them: option1..n, inactive, their image and text inside.</summary>
    public static void OptionBalloons(List<OptionBalloon> pool, Transform parent)
    {
        for (int i = 0; i < pool.Count; i++)
        {
            OptionBalloon option = pool[i];
            option.balloon.name = "option" + (i + 1);
            Holder(option.image).transform.SetParent(option.balloon);
            Holder(option.text).transform.SetParent(option.balloon);
            Holder(option.balloon).transform.SetParent(parent);
            option.balloon.gameObject.SetActive(false);
        }
    }

    public static GameObject Done(GameObject root)
    {
        root.SetActive(true);
        return root;
    }

    public static GameObject Holder(Component c) => c.transform.parent.gameObject;

    /// <summary>Moves the parts' holders under parent, as the scene file nests them.</summary>
    public static void Under(Component parent, params Component[] parts)
    {
        foreach (Component part in parts) Holder(part).transform.SetParent(parent.transform);
    }

    class Filler
    {
        readonly GameObject root;
        readonly Dictionary<string, int> sizes;
        readonly Dictionary<string, Type> types;

        public Filler(GameObject root, Dictionary<string, int> sizes, Dictionary<string, Type> types)
        {
            this.root = root;
            this.sizes = sizes;
            this.types = types;
        }

        static bool IsAsset(Type t) => t == typeof(Sprite) || t == typeof(AudioClip);

        static bool IsSceneObject(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static bool IsScript(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly == typeof(SickGod).Assembly;

        static bool IsPart(Type t) => t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && t.Assembly == typeof(SickGod).Assembly;

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsInitOnly && f.GetCustomAttribute<NonSerializedAttribute>() == null) yield return f;
                }
            }
        }

        public void FillObject(object target, Transform parent)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (type.IsArray)
                {
                    Type e = type.GetElementType();
                    if (!Fillable(e)) continue;
                    var array = (Array)value;
                    if (array == null || array.Length == 0) array = Array.CreateInstance(e, Size(f.Name, e));
                    Transform holder = IsSceneObject(e) ? Hold(f.Name, parent) : parent;
                    for (int i = 0; i < array.Length; i++) array.SetValue(array.GetValue(i) ?? Make(f.Name + "[" + i + "]", e, holder, f.Name), i);
                    f.SetValue(target, array);
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type e = type.GetGenericArguments()[0];
                    if (!Fillable(e)) continue;
                    var list = (IList)value ?? (IList)Activator.CreateInstance(type);
                    Transform holder = IsSceneObject(e) ? Hold(f.Name, parent) : parent;
                    for (int i = list.Count, n = Size(f.Name, e); i < n; i++) list.Add(Make(f.Name + "[" + i + "]", e, holder, f.Name));
                    f.SetValue(target, list);
                }
                else if (IsScript(type) && value == null && root.GetComponent(type) is Component own)
                {
                    f.SetValue(target, own);
                }
                else if (Fillable(type) && (value == null || value is Object o && !o))
                {
                    f.SetValue(target, Make(f.Name, type, IsSceneObject(type) ? Hold(f.Name, parent) : parent, f.Name));
                }
                else if (IsPart(type) && value != null)
                {
                    FillObject(value, parent);
                }
            }
        }

        static bool Fillable(Type t) => IsAsset(t) || IsSceneObject(t) || IsPart(t);

        int Size(string field, Type element) =>
            sizes.TryGetValue(field, out int n) ? n : IsPart(element) ? 0 : DefaultCount;

        static Transform Hold(string field, Transform parent)
        {
            var holder = new GameObject("[" + field + "]");
            holder.transform.SetParent(parent);
            return holder.transform;
        }

        object Make(string name, Type type, Transform parent, string field)
        {
            if (type == typeof(Sprite)) return Sprite(name);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (IsPart(type))
            {
                // 如同 Unity 的反序列化：沒有無參數建構子的類別不經建構子產生
                object part = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                FillObject(part, parent);
                return part;
            }
            GameObject go = Placeholder(name, types.TryGetValue(field, out Type t) ? t : type, parent);
            if (type == typeof(GameObject)) return go;
            Component c = go.GetComponent(type);
            if (IsScript(type)) FillObject(c, go.transform);
            return c;
        }
    }
}
