// The start: builds the game's one scene in code, as Unity would load it, and turns typed commands into frames and clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build overwrites every static field here, so a reference kept from an earlier Build points at
/// objects the engine has dropped.
/// </summary>
public static class Program
{
    public static TMP_Text Money, Health;
    public static TileManager[] Tiles;
    public static GameObject[] Menus;
    public static GameObject BulletPrefab;
    /// <summary>
    /// frames counts frames since Build, Build's own included, and gives the t in Run's report;
    /// hovered is the tile last sent OnMouseEnter, or -1 for none.
    /// </summary>
    static int frames, hovered;

    public static void Main()
    {
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// Engine.Clear comes first, so a second call starts a fresh scene. The enemy, bullet and tower
    /// stay inactive, and Engine.Live skips inactive objects, so they never run, collide or get
    /// counted themselves.
    /// </summary>
    public static void Build()
    {
        Engine.Clear();
        hovered = -1;
        var level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.startPoint = Point(-6, 0);
        level.path = new[] { Point(-2, 0), Point(-2, 3), Point(3, 3), Point(3, -1), Point(7, -1) };
        level.LabelCurrency = Money = new GameObject("Money").AddComponent<TMP_Text>();
        Set(level, "LabelHealth", Health = new GameObject("Health").AddComponent<TMP_Text>());

        var enemy = Prefab("Enemy", 0.25f);
        enemy.layer = 8;
        // rb points at the prefab's own body; Instantiate redirects that reference to the copy's
        // Rigidbody2D.
        Set(enemy.AddComponent<EnemyMovement>(), "rb", enemy.GetComponent<Rigidbody2D>());
        enemy.AddComponent<Health>();
        Set(new GameObject("EnemySpawner").AddComponent<EnemySpawner>(), "enemyPrefabs", new[] { enemy });

        BulletPrefab = Prefab("Bullet", 0.1f);
        Set(BulletPrefab.AddComponent<Bullet>(), "rb", BulletPrefab.GetComponent<Rigidbody2D>());
        var tower = new GameObject("Tower");
        tower.SetActive(false);
        var turret = tower.AddComponent<TurretScript>();
        Set(turret, "rotation", tower.transform);
        Set(turret, "firingPoint", tower.transform);
        // Enemies are on layer 8, so the mask is 1 << 8 = 256, which leaves out the bullet on
        // layer 0.
        Set(turret, "enemyMask", (LayerMask)(1 << enemy.layer));
        Set(turret, "bulletPrefab", BulletPrefab);
        Set(new GameObject("BuildingManager").AddComponent<BuildingManager>(), "buildingPrefabs", new[] { tower });

        var places = new[] { Point(-4, 1), Point(0, 2), Point(2, 1), Point(5, 0) };
        // There is one BuyMenu per tile, matched by index; Run finds the shown menu by its
        // activeSelf.
        Menus = places.Select(p => new GameObject("BuyMenu")).ToArray();
        Tiles = places.Select((p, i) =>
        {
            var sr = p.gameObject.AddComponent<SpriteRenderer>();
            sr.color = new Color(0.3f, 0.7f, 0.3f);
            var tile = p.gameObject.AddComponent<TileManager>();
            Set(tile, "sr", sr);
            Set(tile, "hover", new Color(0.9f, 0.9f, 0.5f));
            Set(tile, "BuyMenu", Menus[i]);
            tile.buyButton = Menus[i].AddComponent<Button>();
            tile.CancelButton = Menus[i].AddComponent<Button>();
            return tile;
        }).ToArray();
        // One frame runs every script's Start before the first command, and frames starts at 1 to
        // count it.
        Engine.Frame();
        frames = 1;
    }

    public static string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.FirstOrDefault();
        int menu = Array.FindIndex(Menus, m => m.activeSelf);
        // Seconds parse with the invariant culture, so 0.5 reads the same in every locale;
        // negative values fall through to the usage line.
        if (words.Length == 2 && verb == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
        {
            // The frame count is round(seconds / 0.02): wait 5.1 runs 255 frames, and the rounding
            // absorbs float error in the division.
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--, frames++)
            {
                Engine.Frame();
            }
        }
        else if (words.Length == 2 && (verb == "hover" || verb == "click") && int.TryParse(words[1], out int tile) && tile >= 0 && tile < Tiles.Length)
        {
            if (verb == "click")
            {
                Tiles[tile].gameObject.SendMessage("OnMouseDown");
            }
            else if (tile != hovered)
            {
                if (hovered >= 0)
                {
                    Tiles[hovered].gameObject.SendMessage("OnMouseExit");
                }
                Tiles[hovered = tile].gameObject.SendMessage("OnMouseEnter");
            }
        }
        else if (words.Length == 1 && (verb == "buy" || verb == "cancel"))
        {
            // buy and cancel act on the menu shown before the command; with none shown, no frame
            // runs and no report is made.
            if (menu < 0)
            {
                return "no buy menu is shown";
            }
            (verb == "buy" ? Tiles[menu].buyButton : Tiles[menu].CancelButton).onClick.Invoke();
        }
        else
        {
            return "usage: wait SECONDS | hover TILE | click TILE | buy | cancel";
        }
        // The menu is looked up again because a click or button may have shown or hidden one.
        menu = Array.FindIndex(Menus, m => m.activeSelf);
        return $"t={frames * Time.deltaTime:F2}s money={Money.text} health={Health.text} enemies={Count<EnemyMovement>()} towers={Count<TurretScript>()} bullets={Count<Bullet>()} menu={(menu < 0 ? "none" : menu)} tiles={string.Join(" ", Tiles.Select(t => t.gameObject.GetComponent<SpriteRenderer>().color))}";
    }

    public static int Count<T>() => UnityEngine.Object.FindObjectsOfType<T>().Length;

    static Transform Point(float x, float y)
    {
        var o = new GameObject("Point");
        o.transform.position = new Vector3(x, y, 0);
        return o.transform;
    }

    static GameObject Prefab(string name, float radius)
    {
        var o = new GameObject(name);
        o.SetActive(false);
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<CircleCollider2D>().radius = radius;
        return o;
    }

    /// <summary>
    /// A field name that isn't found makes GetField return null, and the call then throws
    /// NullReferenceException.
    /// </summary>
    public static void Set(object script, string field, object value)
    {
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
    }
}
