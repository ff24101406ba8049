// The start: does the host's part that Unity would do. It makes the objects kept across scenes,
// builds the scenes (fills serialized fields as the scene would), runs frames and takes taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using net.priririx.ads;
using net.priririx.chumpyjump;
using net.priririx.chumpyjump.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The public methods go in order: Start once, then any mix of Tap, Run and Screen. Main chains
/// them into a console loop.
/// </summary>
public static class Host
{
    /// <summary>
    /// Instance members only, private ones included, so Fill, Get and Set reach private serialized
    /// fields. GetFields still skips private fields declared on a base class.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Each input line is one tap, then one second of frames, then a screen dump, until input ends.
    /// An exception from the tap or the frames is printed and the loop goes on with whatever state
    /// was left; a throwing tap skips that line's Run.
    /// </summary>
    public static void Main()
    {
        Start();
        // Sixty frames run before the first dump, so it shows the state one second after the Game
        // scene loads.
        Run(1f);
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                if (!Tap(line))
                {
                    Console.WriteLine("no match: " + line);
                }
                Run(1f);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// A fresh engine with the kept objects and the scene builders, the Game scene loaded.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.Build(BuildKept);
        // Both scene names build the same menu canvas plus GameManager.
        Engine.Scenes["Game"] = Engine.Scenes["StartMenu"] = BuildMenu;
        Engine.Scenes["Shop_GameTemplates"] = BuildShop;
        SceneManager.LoadScene("Game");
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds times 60, rounded half to even by Math.Round: 1 gives 60
        // steps, 0.5 gives 30, and zero or less gives none. Each step is a fixed 1/60 s whatever
        // the real time.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Step(1f / 60f);
        }
    }

    /// <summary>
    /// A Button by its object path, or a public method of an active component:
    /// "[Type[#N].]Method arg ...". False when nothing matches.
    /// </summary>
    public static bool Tap(string line)
    {
        // Empty entries are dropped, so extra spaces are ignored, but no argument can hold a
        // space.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return false;
        }
        // Button paths win over method calls, and the word must equal Path exactly, #N included,
        // as Screen prints it.
        Button button = Engine.ActiveComponents().OfType<Button>().FirstOrDefault(b => Path(b.gameObject) == words[0]);
        if (button != null)
        {
            // A disabled button still counts as a match, so Main prints no "no match", but nothing
            // is invoked.
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
            return true;
        }
        // For "GUIShop#2.Buy 3", target is [GUIShop#2, Buy] and type is [GUIShop, 2]. For "Buy 3",
        // type is null and any active component with a public one-argument Buy qualifies. With
        // several dots, only the first and last parts are used.
        string[] target = words[0].Split('.');
        string[] type = target.Length > 1 ? target[0].Split('#') : null;
        // The type is matched by its short name, without namespace. GetMethod throws
        // AmbiguousMatchException on an overloaded name. #N skips N-1 matches counted after the
        // parameter filter, so #1, #0 and no # all take the first; a non-number after # throws
        // FormatException.
        var matches = Engine.ActiveComponents()
            .Where(c => type == null || c.GetType().Name == type[0])
            .Select(c => (component: c, method: c.GetType().GetMethod(target.Last(), BindingFlags.Instance | BindingFlags.Public)))
            .Where(m => m.method != null && m.method.GetParameters().Length == words.Length - 1)
            .Skip(type != null && type.Length > 1 ? int.Parse(type[1]) - 1 : 0).ToList();
        if (matches.Count == 0)
        {
            return false;
        }
        ParameterInfo[] parameters = matches[0].method.GetParameters();
        // Enums parse by member name; other types go through Convert.ChangeType with the invariant
        // culture, so "1.5" reads as one and a half on any locale. A word that won't convert
        // throws.
        object[] args = parameters.Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[i + 1]) : Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // DoNotWrapExceptions lets the game's own exception reach Main instead of a
        // TargetInvocationException, so its own message is printed.
        matches[0].method.Invoke(matches[0].component, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    /// <summary>
    /// Every active Text with its text, Image with its sprite, Button that can't be pressed, model
    /// with its place on the road and CanvasGroup that can be seen.
    /// </summary>
    public static string Screen()
    {
        // Lines follow Engine.ActiveComponents order, at most one per component, from the first
        // case that fits. Texts with null or empty text, interactable Buttons, CanvasGroups at
        // alpha 0 and every other component type print nothing.
        List<string> lines = new List<string> { "--- screen ---" };
        foreach (Component c in Engine.ActiveComponents())
        {
            string path = Path(c.gameObject);
            switch (c)
            {
                case Text text when !string.IsNullOrEmpty(text.text):
                    lines.Add(path + ": " + text.text);
                    break;
                case Image image:
                    // An Image without a sprite prints empty brackets.
                    lines.Add(path + " [" + (image.sprite ? image.sprite.name : "") + "]");
                    break;
                case Button button when !button.interactable:
                    lines.Add(path + " (disabled)");
                    break;
                case Renderer model:
                    lines.Add(path + " at z " + model.transform.position.z.ToString(CultureInfo.InvariantCulture));
                    break;
                case CanvasGroup group when group.alpha > 0f:
                    // "0.##" keeps at most two decimals and drops trailing zeros: 0.5 gives 0.5,
                    // 0.333 gives 0.33, 1 gives 1.
                    lines.Add(path + " alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
            }
        }
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// Names from the root down; a name that its siblings share gets #N, N from 1.
    /// </summary>
    public static string Path(GameObject go)
    {
        Transform parent = go.transform.parent;
        // Roots are counted among Engine.roots, others among their parent's children, in sibling
        // order. Two roots named Canvas print as Canvas#1 and Canvas#2, and the numbers shift when
        // a same-named sibling before it goes away.
        List<GameObject> siblings = parent == null ? Engine.roots : Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).ToList();
        List<GameObject> named = siblings.Where(s => s.name == go.name).ToList();
        string name = named.Count > 1 ? go.name + "#" + (named.IndexOf(go) + 1) : go.name;
        return parent == null ? name : Path(parent.gameObject) + "/" + name;
    }

    private static void BuildKept()
    {
        GameObject manager = new GameObject("GameResourcesManager", typeof(GameResourcesManager));
        GameObject templates = Child("templates", manager.transform);
        templates.SetActive(false);
        // The ids are array positions 0 to 2, matching PlayerTemplates being indexed by id. Only
        // id 0 starts bought and costs nothing; the others cost 100 and 1000.
        string[] names = { "Hopper", "Gufguf", "Robot" };
        int[] costs = { 0, 100, 1000 };
        // This goes through reflection because playerTemplates is a private serialized field.
        Set(manager.GetComponent<GameResourcesManager>(), "playerTemplates", names.Select((name, id) => new PlayerTemplate
        {
            id = id,
            name = name,
            cost = costs[id],
            isBuy = id == 0,
            templatePlayer = Child(name, templates.transform).AddComponent<Renderer>().gameObject,
            activeSprite = new Sprite { name = name + " active" },
            notActiveSprite = new Sprite { name = name + " not active" },
            clip = new AudioClip { name = name + " clip" }
        }).ToArray());

        GameObject services = new GameObject("Services", typeof(FyberIntegration), typeof(VkController));
        // The services are marked kept here, while the manager is kept by its own Awake.
        Object.DontDestroyOnLoad(services);
    }

    private static void BuildMenu()
    {
        GUIController gui = Fill(new GameObject("Canvas", typeof(RectTransform), typeof(GUIController)).GetComponent<GUIController>());
        Set(gui, "shopFadeColorBG", new Color32(40, 120, 200, 255));
        Set(gui, "defaultFadeColorBG", new Color32(0, 0, 0, 255));
        // Fill leaves a CanvasGroup at alpha 1. The fade group starts at 0, which also keeps it
        // out of Screen.
        Get<CanvasGroup>(gui, "fadedCanvasGroup").alpha = 0f;

        // guiLoadingPanel is a GameObject field, so Fill gave it no component and hence a Text
        // label as child 0. The TweenText goes on that label.
        TweenText loading = Get<GameObject>(gui, "guiLoadingPanel").transform.GetChild(0).gameObject.AddComponent<TweenText>();
        Set(loading, "section", "Global");
        Set(loading, "key", "Loading");

        GUIGameOverManager gameOver = Get<GUIGameOverManager>(gui, "guiGameOver");
        Get<RectTransform>(gameOver, "continueButton").gameObject.SetActive(false);
        Get<RectTransform>(gameOver, "rewardedButton").gameObject.SetActive(false);
        gui.PopupWindow.OneYesButton.gameObject.SetActive(false);

        GUIShopElement cell = Get<GUIShopElement>(Get<GUIShop>(gui, "guiShop"), "shopElementTemplate");
        // Fill made priceText a sibling of rectPrice. Moving it inside changes its path from
        // .../shopElementTemplate/priceText to .../rectPrice/priceText.
        Get<Text>(cell, "priceText").transform.SetParent(Get<RectTransform>(cell, "rectPrice"));

        // Direct children whose names start with gui (Fill names children after fields) start
        // inactive; every other direct child is set active.
        for (int i = 0; i < gui.transform.childCount; i++)
        {
            GameObject panel = gui.transform.GetChild(i).gameObject;
            panel.SetActive(!panel.name.StartsWith("gui"));
        }

        new GameObject("GameManager", typeof(GameManager));
    }

    private static void BuildShop()
    {
        // Ten roots share the name road, so Path numbers them road#1 to road#10, and Screen prints
        // e.g. "road#3 at z 4".
        Transform[] road = Enumerable.Range(0, 10).Select(i => new GameObject("road", typeof(Renderer)).transform).ToArray();
        for (int i = 0; i < road.Length; i++)
        {
            // The sections sit 2 apart along z, from 0 to 18, and the last one is nextRoadSection.
            road[i].position = new Vector3(0f, 0f, 2f * i);
        }

        GUIGameShop shop = new GameObject("Canvas", typeof(RectTransform), typeof(GUIGameShop)).GetComponent<GUIGameShop>();
        shop.roadObjects = road;
        shop.nextRoadSection = road.Last();
        shop.groundObject = new GameObject("ground", typeof(Renderer)).transform;
        // Fill runs after the assignments because it fills only null fields. Run first, it would
        // give nextRoadSection and groundObject placeholder children instead.
        Fill(shop);
        // buyButton is a GameObject field, so Fill already gave it a Text label. The moved text
        // lands after that label.
        Get<Text>(shop, "buyButtonText").transform.SetParent(Get<GameObject>(shop, "buyButton").transform);
        Get<Text>(shop, "notBuyButtonText").transform.SetParent(Get<GameObject>(shop, "notBuyButton").transform);
    }

    /// <summary>
    /// Fills the empty serialized fields of a game component as its scene would: a child object
    /// per referenced part, named after its field, itself filled; blank sprites and clips. A Text
    /// starts with its field's name, and a part with nothing inside gets such a label, so a
    /// Button's label is its first child.
    /// Templates go under an inactive holder.
    /// </summary>
    private static T Fill<T>(T owner) where T : Component
    {
        // Value-type fields box to non-null and set fields are kept, so a field assigned before
        // Fill survives. Arrays, strings and other types pass the filter but match neither branch
        // and stay null.
        foreach (FieldInfo field in owner.GetType().GetFields(Fields).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(owner) == null))
        {
            Type type = field.FieldType;
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = field.Name;
                field.SetValue(owner, asset);
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Transform parent = owner.transform;
                // Each Template field gets a new inactive holder of its own, so the template is
                // kept under an inactive parent.
                if (field.Name.EndsWith("Template"))
                {
                    parent = Child("templates", parent).transform;
                    parent.gameObject.SetActive(false);
                }
                GameObject go = Child(field.Name, parent);
                // A Transform-typed field takes the child's own transform, and a GameObject field
                // gets no component. Any other component type is added to the child.
                Component part = typeof(Transform).IsAssignableFrom(type) ? go.transform : type == typeof(GameObject) ? null : go.AddComponent(type);
                if (part is MonoBehaviour)
                {
                    // Only MonoBehaviours recurse. Text, Image and Button here derive from
                    // Component, so they are not filled.
                    Fill(part);
                }
                if (part is Text)
                {
                    ((Text)part).text = field.Name;
                }
                // For example, a Button field buyButton ends with a child Text reading buyButton.
                // A filled MonoBehaviour that made children of its own gets no label.
                if (go.transform.childCount == 0 && !(part is Text || part is Image || part is CanvasGroup))
                {
                    Child("Text", go.transform).AddComponent<Text>().text = field.Name;
                }
                field.SetValue(owner, type == typeof(GameObject) ? go : (object)part);
            }
        }
        return owner;
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }

    private static T Get<T>(object owner, string field)
    {
        // An unknown field name makes GetField return null, so this throws NullReferenceException;
        // a wrong T throws InvalidCastException.
        return (T)owner.GetType().GetField(field, Fields).GetValue(owner);
    }

    private static void Set(object owner, string field, object value)
    {
        owner.GetType().GetField(field, Fields).SetValue(owner, value);
    }
}
