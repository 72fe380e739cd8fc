/*
 * Builds a small object tree for each scene name the game loads, holding the game's scripts, and
 * fills their private fields by reflection the way the editor would have wired them. Register
 * hands one builder per scene to EngineHost, which runs it when a pending load takes effect and
 * then awakes the new components. Pieces, tiles and the selection marker are made as prefab assets
 * outside the scene and handed to BoardLogic and GameLogic through their prefab fields. Every
 * field name given to Add must exist on that script: Field then returns null and the SetValue
 * throws.
 */
using System.Linq;
using System.Reflection;
using AK.Wwise;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene that the game loads, with only the objects and fields that its scripts use.
/// Art is a blank placeholder: a Material with a name.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These names are the strings passed to SceneManager.LoadScene. A name with no builder
        // makes the load print an error and leaves the current scene standing.
        EngineHost.RegisterScene("MainMenu", BuildMainMenu);
        EngineHost.RegisterScene("GameSelection", BuildGameSelection);
        // Credits holds only a Canvas with a MainMenu, so Host's button command has a MainMenu to
        // call in that scene.
        EngineHost.RegisterScene("Credits", () => Add<MainMenu>(new GameObject("Canvas")));
        // S_Gameboard2 gets layout 1 (king and pawns) and S_Gameboard gets layout 0 (the full
        // set), following BuildLevel's rule.
        EngineHost.RegisterScene("S_Gameboard2", () => BuildLevel(1));
        EngineHost.RegisterScene("S_Gameboard", () => BuildLevel(0));
    }

    public static FieldInfo Field(object target, string name)
    {
        // GetField searches public fields up the inheritance chain, but private fields only on the
        // runtime type itself. A private field declared in a base class is therefore not found and
        // gives null.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    /// <summary>
    /// Adds a script with its fields set, and names each of its Wwise objects after its field, as
    /// a scene assigns each its Wwise asset.
    /// </summary>
    private static T Add<T>(GameObject target, params (string name, object value)[] fields) where T : Component
    {
        // AddComponent has already added any required components and filled null serializable
        // fields, so the values set below replace those defaults.
        T script = target.AddComponent<T>();
        foreach (var (name, value) in fields)
        {
            Field(script, name).SetValue(script, value);
        }
        // This runs after the given values are set, so a Wwise object passed in is renamed as
        // well. A field that is still null fails the pattern and is skipped.
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.GetValue(script) is WwiseObject wwise_object)
            {
                wwise_object.name = field.Name;
            }
        }
        return script;
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        // The parent is set after construction, so the child keeps a zero localPosition and sits
        // exactly at its parent's position.
        child.transform.parent = parent.transform;
        // An inactive child, and everything below it through activeInHierarchy, is skipped by
        // FindObjectsOfType and by the frame's Start and Update calls.
        child.SetActive(active);
        return child;
    }

    private static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // Marked objects and their children stay out of SceneComponents: they get no lifecycle
        // calls, are not found, and survive scene loads.
        EngineHost.MarkPrefab(prefab);
        return prefab;
    }

    private static void BuildMainMenu()
    {
        var audio = new GameObject("AudioManager");
        // Both wrappers are added before AudioManager because they are passed to it as field
        // values.
        MusicWrapper music = Add<MusicWrapper>(audio);
        SFXWrapper sfx = Add<SFXWrapper>(audio);
        Add<AudioManager>(audio, ("_musicWrapper", music), ("_sfxWrapper", sfx));
        var canvas = new GameObject("Canvas");
        Add<MainMenu>(canvas, ("sfxSlider", Child(canvas, "SfxSlider").AddComponent<Slider>()),
                              ("musicSlider", Child(canvas, "MusicSlider").AddComponent<Slider>()));
    }

    private static void BuildGameSelection()
    {
        var canvas = new GameObject("Canvas");
        GameObject level = Child(canvas, "LevelIndicator");
        // The positions are local to the canvas, and View.Render prints them. Before anything
        // moves, it shows "levelIndicator at x -75, y -40".
        level.transform.localPosition = new Vector3(-75, -40, 0);
        GameObject game_mode = Child(canvas, "GameModeIndicator");
        game_mode.transform.localPosition = new Vector3(-225, 120, 0);
        Add<MainMenu>(canvas, ("levelIndicator", level), ("gameModeIndicator", game_mode));
    }

    private static GameObject BuildPiece(BoardPiece.piece_type type)
    {
        // The prefab is named after the enum value, such as "PAWN", and each copy gets "(Clone)"
        // appended.
        GameObject piece = Prefab(type.ToString());
        GameObject sleep_sprite = Child(piece, "ZZZ");
        Add<ZZZ_Controller>(sleep_sprite);
        GameObject mesh = Child(piece, "Mesh");
        GameObject dark = Child(mesh, "DarkArea");
        dark.AddComponent<Renderer>();
        GameObject light = Child(mesh, "LightArea");
        light.AddComponent<Renderer>();
        Add<CatAudioManager>(piece);
        // darkAreas and lightAreas are one-element arrays of the Mesh children. Instantiate remaps
        // arrays of engine objects, so each copied piece points at its own children.
        Add<BoardPiece>(piece, ("darkAreas", new[] { dark }), ("lightAreas", new[] { light }),
                        ("darkPinkMat", new Material("DarkPink")), ("lightPinkMat", new Material("LightPink")),
                        ("darkGreenMat", new Material("DarkGreen")), ("lightGreenMat", new Material("LightGreen")),
                        ("boardpiece_type", type), ("boardpiece_sleep_sprite", sleep_sprite), ("boardpiece_mesh", mesh));
        return piece;
    }

    /// <summary>
    /// A level: layout 0 is the full set, any other value king and pawns.
    /// </summary>
    private static void BuildLevel(uint pawns_layout)
    {
        var rig = new GameObject("CameraRig");
        GameObject camera = Child(rig, "Main Camera");
        // The tag lets Camera.main find this camera, which Host's click command needs to turn a
        // square into a screen point.
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 60, -60);
        camera.AddComponent<Camera>();
        Add<CameraController>(rig);

        GameObject tile = Prefab("Tile");
        tile.tag = "Tile";
        Add<BoardTile>(tile);
        // A 10 by 10 box matches the square width View.SquareAt assumes. Physics.Raycast rays come
        // straight down from y 1000 and meet this box's top face.
        tile.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);

        GameObject selection = Prefab("Selection");
        Add<BoardPieceSelection>(selection, ("godRay", Child(selection, "GodRay").transform));

        // Highlight is a scene object, not a prefab. GameLogic gets it as prefab_highlight, and
        // View reports it as the hover highlight from its activeSelf and position.
        var highlight = new GameObject("Highlight");
        GameObject splash = Child(highlight, "Splash");
        splash.AddComponent<SpriteRenderer>();
        Add<Highlight_SplashColor>(splash, ("pinkMat", new Material("SplashPink")), ("greenMat", new Material("SplashGreen")));

        var board = new GameObject("Board");
        Add<BoardLogic>(board, ("gameboard_pawns_layout", pawns_layout), ("prefab_tile", tile),
                        ("prefab_pawn", BuildPiece(BoardPiece.piece_type.PAWN)), ("prefab_king", BuildPiece(BoardPiece.piece_type.KING)),
                        ("prefab_queen", BuildPiece(BoardPiece.piece_type.QUEEN)), ("prefab_rook", BuildPiece(BoardPiece.piece_type.ROOK)),
                        ("prefab_bishop", BuildPiece(BoardPiece.piece_type.BISHOP)), ("prefab_knight", BuildPiece(BoardPiece.piece_type.KNIGHT)));
        Add<GameLogic>(board, ("prefab_boardPieceSelection", selection), ("prefab_highlight", highlight),
                       ("material_highlight_selection_attacker", new Material("SelectionAttacker")),
                       ("material_highlight_selection_defender", new Material("SelectionDefender")),
                       ("material_highlight_possible_move", new Material("PossibleMove")));

        var hud = new GameObject("HUD");
        // The icons are kept in the order Bishop, Knight, Rook, Queen. View prints the name of the
        // first active one.
        GameObject[] icons = new[] { "BishopIcon", "KnightIcon", "RookIcon", "QueenIcon" }.Select(name => Child(hud, name)).ToArray();
        foreach (GameObject icon in icons)
        {
            icon.AddComponent<Image>();
        }
        GameObject win = Child(hud, "PlayerWin", false);
        GameObject time = Child(hud, "TimeLeft");
        time.AddComponent<TextMeshProUGUI>();
        // The panels created inactive (the OneMore signs, SuddenDeath, PauseMenu, PlayerWin) show
        // up in View's "shown" list only after a script activates them. PlayerWin's Text child
        // supplies playerWinText.
        Add<UI_Controller>(hud, ("playerNumber", Child(hud, "PlayerNumber").AddComponent<TextMeshProUGUI>()),
                           ("greenContainer", Child(hud, "GreenContainer")), ("pinkContainer", Child(hud, "PinkContainer")),
                           ("greenOneMore", Child(hud, "GreenOneMore", false)), ("pinkOneMore", Child(hud, "PinkOneMore", false)),
                           ("suddenDeath", Child(hud, "SuddenDeath", false)), ("pauseMenu", Child(hud, "PauseMenu", false)),
                           ("playerWin", win), ("playerWinText", Child(win, "Text").AddComponent<TextMeshProUGUI>()),
                           ("piecesArray", icons), ("timeLeftObject", time));
        // The pause and win panels' buttons.
        Add<MainMenu>(Child(hud, "Buttons"));

        // This is a root scene object whose y rotation View prints as the backdrop yaw.
        Add<BackgroundCheckerboardMouseFollow>(new GameObject("Backdrop"));
    }
}
