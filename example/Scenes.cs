// Builds the scenes that the scripts load ("menu", "select1", "main") in code, as the engine's scene
// files would: the scripts with their public fields set, blank placeholder art, and the tags they look up.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host registers Build as Engine.buildScene, and Build creates one scene's objects by name. "menu"
/// and "select1" have their own builders, and any other name builds the fight. Each builder makes
/// GameObjects through Obj, attaches script components, fills their public fields with placeholder
/// assets that carry only names, and links objects that refer to each other. Scripts and
/// Host.Screen find many of these objects by tag, name or child index, so those must stay as built
/// here. The small helpers keep positions, parents, frame counts and asset names consistent across
/// the scenes.
/// </summary>
public static class Scenes
{
    // The servers that NetworkHandler tries: the game server's stand-in on this machine.
    public static string serverAddress = "ws://localhost:8080/";

    /// <summary>
    /// Eight colours in button order: colour button i of either player shows colours[i], and
    /// CharSettings.colorList holds the same array.
    /// </summary>
    static readonly Color[] colours = {
        new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0),
        new Color(1, 0, 1), new Color(0, 1, 1), new Color(1, 0.5f, 0), new Color(0.5f, 0, 1) };
    /// <summary>
    /// The index is the perk number: PerkSwitch.perkNumber i and Host.Skills both read skill i from
    /// here.
    /// </summary>
    public static readonly string[] skillNames = { "damage", "defence", "critical", "regeneration", "health" };

    public static void Build(string scene)
    {
        // Every other name, "main" included, builds the fight scene.
        if (scene == "menu")
            Menu();
        else if (scene == "select1")
            Select();
        else
            Fight();
    }

    /// <summary>
    /// Every object goes through here: it is created with the given component types, placed at (x,
    /// y, 0) and given its parent, which is null for a root object.
    /// </summary>
    static GameObject Obj(string name, float x, float y, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.position = new Vector3(x, y, 0);
        go.transform.parent = parent;
        return go;
    }

    static GameObject Tagged(string name, string tag, params Type[] types)
    {
        // Tagged objects are roots at the origin, so scripts and Host can find them by tag.
        GameObject go = Obj(name, 0, 0, null, types);
        go.tag = tag;
        return go;
    }

    static GameObject Inactive(GameObject go)
    {
        // Returns its argument, so it can wrap a builder call, as in Inactive(Obj(...)).
        go.SetActive(false);
        return go;
    }

    static T Art<T>(string name) where T : UnityEngine.Object, new()
    {
        // A placeholder asset that carries nothing but its name.
        return new T { name = name };
    }

    static T[] Art<T>(string name, int count) where T : UnityEngine.Object, new()
    {
        // Numbered from 1: Art<Sprite>("hat0_", 2) gives hat0_1 and hat0_2.
        return Enumerable.Range(1, count).Select(i => Art<T>(name + i)).ToArray();
    }

    /// <summary>
    /// Every button gets a SpriteRenderer, one idle frame and two pressed frames at 12 frames per
    /// second, plus a grey idle tint that turns white on hover.
    /// </summary>
    static T Button<T>(string name, float x, float y, Transform parent = null) where T : UIButton
    {
        var b = Obj(name, x, y, parent, typeof(SpriteRenderer), typeof(T)).GetComponent<T>();
        b.idle = Art<Sprite>(name, 1);
        b.clicked = Art<Sprite>(name + "Pressed", 2);
        b.framerate = 12;
        b.idleColor = new Color(0.8f, 0.8f, 0.8f);
        b.hoverColor = Color.white;
        return b;
    }

    static void Audio(GameObject go, string music)
    {
        // Adds an AudioHandler whose music clip is named by music.
        go.AddComponent<AudioHandler>().music = Art<AudioClip>(music);
    }

    static GameObject MainCamera(params Type[] scripts)
    {
        // The Camera is added before the given scripts, and the MainCamera tag lets Camera.main
        // find it; z is -10.
        GameObject cam = Tagged("Main Camera", "MainCamera", scripts.Prepend(typeof(Camera)).ToArray());
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static T Slider<T>(string name, float y, Transform panel) where T : UISlider
    {
        // Sliders sit at x 3 with a travel of 4, the distance Host.Drag scales by, and carry a
        // BoxCollider2D.
        var s = Obj(name, 3, y, panel, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(T)).GetComponent<T>();
        s.distance = 4;
        s.hoverColor = Color.white;
        return s;
    }

    static void Menu()
    {
        // One region, "local", whose address is serverAddress, which Program may have replaced
        // from its arguments.
        var nh = Tagged("NetworkHandler", "NetworkHandler", typeof(NetworkHandler)).GetComponent<NetworkHandler>();
        nh.serverRegions = new[] { "local" };
        nh.serverAddresses = new[] { serverAddress };

        GameObject cam = MainCamera(typeof(MenuCameraShake));
        cam.GetComponent<MenuCameraShake>().sounds = Art<AudioClip>("click", 3);
        Audio(cam, "menuMusic");

        // Under Play, the label is child 0 and the hidden Local button is child 1, the child
        // Host.Open checks; Online is child 2.
        var play = Button<PlayButt>("Play", 0, 3);
        Obj("PlayLabel", 0, 3, play.transform, typeof(TextMesh));
        Inactive(Button<PlayLocalButt>("Local", 3, 3, play.transform).gameObject);
        Inactive(Button<PlayOnlineButt>("Online", 5, 3, play.transform).gameObject);

        var options = Button<OptionsButt>("Options", 0, 1);
        Obj("OptionsLabel", 0, 1, options.transform, typeof(TextMesh));
        // The options panel is child 1 of Options and holds both sliders; it starts hidden.
        Transform panel = Inactive(Obj("OptionsPanel", 3, 0.5f, options.transform)).transform;
        Slider<AudioSlider>("AudioSlider", 1, panel);
        Slider<MusicSlider>("MusicSlider", 0, panel);

        var briravia = Button<BriraviaButton>("Briravia", 0, -1);
        Obj("BriraviaLabel", 0, -1, briravia.transform, typeof(TextMesh));
        // Child 1 of Briravia, the one Host.Open checks.
        Inactive(Obj("BriraviaText", 3, -2, briravia.transform, typeof(TextMesh)));
        Inactive(Button<URLButt>("URL", 3, -1, briravia.transform).gameObject).GetComponent<URLButt>().url = "https://example.com/briravia";

        Button<ExitButton>("Exit", 0, -3);
        // Each of the three section buttons lists the other two.
        play.others = new UIButton[] { options, briravia };
        options.others = new UIButton[] { play, briravia };
        briravia.others = new UIButton[] { play, options };
    }

    static ItemCont Items(GameObject go)
    {
        // Four faces, each with two hat frames. A face's index is the hat number Host.Screen
        // prints.
        var ic = go.AddComponent<ItemCont>();
        ic.faces = Enumerable.Range(0, 4).Select(i => {
            var f = Obj("Face" + i, 0, 0, go.transform, typeof(FaceHat)).GetComponent<FaceHat>();
            f.sprites = Art<Sprite>("hat" + i + "_", 2);
            return f;
        }).ToArray();
        ic.blockSounds = Packs(go, "block");
        ic.punchSounds = Packs(go, "punch");
        return ic;
    }

    static BlockSounds[] Packs(GameObject go, string name)
    {
        // Two packs, each with three clips, e.g. punch1_1 to punch1_3.
        return Enumerable.Range(0, 2).Select(i => {
            var p = Obj(name + "Pack" + i, 0, 0, go.transform, typeof(BlockSounds)).GetComponent<BlockSounds>();
            p.clips = Art<AudioClip>(name + i + "_", 3);
            return p;
        }).ToArray();
    }

    static CharSettings Looks()
    {
        // The CharSelect tag is how Host.Screen finds these settings. The item container is a
        // separate object tagged ItemCont.
        var cs = Tagged("CharSettings", "CharSelect", typeof(CharSettings)).GetComponent<CharSettings>();
        cs.itemCont = Items(Tagged("ItemCont", "ItemCont"));
        cs.colorList = colours;
        return cs;
    }

    static HatAnimation Hat(string name, float x, Transform parent, ItemCont ic)
    {
        var h = Obj(name, x, 1, parent, typeof(SpriteRenderer), typeof(HatAnimation)).GetComponent<HatAnimation>();
        // The hat shares face 0's sprite array, so Host.Hat's reference comparison reports hat 0
        // at the start.
        h.sprites = ic.faces[0].sprites;
        return h;
    }

    static PlayerPerks Perks()
    {
        // Found by name, not tag, in Host.Screen. It is built in both character select and the
        // fight.
        var pp = Obj("PlayerPerks", 0, 0, null, typeof(PlayerPerks)).GetComponent<PlayerPerks>();
        pp.changeSkillset = Art<AudioClip>("changeSkillset");
        pp.changeSkill = Art<AudioClip>("changeSkill");
        string[] modes = { "SkillsNone", "SkillsManual", "SkillsRandom" };
        // Three mode controls in skillMode order: none, manual, random. All three share the
        // position (-6, -4), and Host.Click finds them by name.
        pp.switches = modes.Select(m => {
            var pc = Obj(m, -6, -4, null, typeof(Image), typeof(PerkControl)).GetComponent<PerkControl>();
            pc.perks = pp;
            return pc;
        }).ToArray();
        for (int p = 1; p <= 2; p++)
            for (int i = 0; i < 5; i++)
            {
                // The name is P, the player number and the capitalised skill, e.g. P2Regeneration.
                string name = "P" + p + char.ToUpper(skillNames[i][0]) + skillNames[i].Substring(1);
                // P1's row is at y -3 and P2's at -4. x steps by 1.2 from -4, so the fifth switch
                // sits at 0.8.
                var ps = Obj(name, -4 + i * 1.2f, p == 1 ? -3 : -4, null, typeof(Image), typeof(PerkSwitch)).GetComponent<PerkSwitch>();
                ps.perkNumber = i;
                ps.playerNumber = p;
                ps.perks = pp;
                ps.activeColor = Color.white;
                // The icon is child 0 and a hidden Glow is child 1.
                Obj(name + "Icon", 0, 0, ps.transform);
                Inactive(Obj(name + "Glow", 0, 0, ps.transform));
            }
        return pp;
    }

    static void Select()
    {
        MainCamera();
        Audio(Tagged("AudioHandler", "AudioHandler"), "selectMusic");
        CharSettings cs = Looks();
        for (int p = 1; p <= 2; p++)
        {
            // P1's preview is on the left at x -3, P2's at +3.
            float x = p == 1 ? -3 : 3;
            var preview = Obj("Preview" + p, x, 0, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            HatAnimation hat = Hat("Hat" + p + "Preview", x, null, cs.itemCont);
            if (p == 1) { cs.p1 = preview; cs.hat1 = hat; } else { cs.p2 = preview; cs.hat2 = hat; }
            for (int i = 0; i < 8; i++)
            {
                // Buttons P1Colour1 to P1Colour8 form a row at y 4 (P2's at y 3), with x from -5
                // in steps of 1.2 up to 3.4. Idle and hover tint are both the swatch colour.
                var b = Button<ColorButton>("P" + p + "Colour" + (i + 1), -5 + i * 1.2f, p == 1 ? 4 : 3);
                b.idleColor = b.hoverColor = colours[i];
                b.player = p;
            }
            // Each player's ItemSpawn gets a hidden AccessoryButton as the template for its
            // buttons.
            var spawn = Obj("P" + p + "Accessories", p == 1 ? 0 : 6, 0, null, typeof(ItemSpawn)).GetComponent<ItemSpawn>();
            spawn.player = p;
            spawn.accButtonPrefab = Inactive(Obj("Accessory", 0, 0, null, typeof(SpriteRenderer), typeof(AccessoryButton))).GetComponent<AccessoryButton>();
            spawn.accButtonPrefab.framerate = 12;
            spawn.accButtonPrefab.hoverColor = spawn.accButtonPrefab.idleColor = Color.white;
        }
        Perks();
        Button<FightButt>("Fight", 0, -5);
    }

    static T UIPart<T>(string name, Transform parent) where T : Component
    {
        // Each UI part pairs a RectTransform and an Image with T on one object at (0, 0).
        return Obj(name, 0, 0, parent, typeof(RectTransform), typeof(Image), typeof(T)).GetComponent<T>();
    }

    static UIAnimator Animated(string name, Transform parent)
    {
        var a = UIPart<UIAnimator>(name, parent);
        // Two idle and three hit frames at 12 per second.
        a.spritesIdle = Art<Sprite>(name + "Idle", 2);
        a.spritesHit = Art<Sprite>(name + "Hit", 3);
        a.framerate = 12;
        return a;
    }

    static AnimatorHandler Fighter(int n, ItemCont ic)
    {
        // P1 stands at x -2. P2 stands at x 2 and is mirrored by an x scale of -1.
        GameObject f = Obj("Player" + n, n == 1 ? -2 : 2, 0, null, typeof(SpriteRenderer), typeof(Animator), typeof(PlayerPrefabs), typeof(AnimatorHandler));
        f.transform.localScale = new Vector3(n == 1 ? 1 : -1, 1, 1);
        // The shadow is child 0 and the hat child 1, the index Host.Screen reads.
        Obj("Shadow" + n, 0, -1, f.transform, typeof(SpriteRenderer));
        Hat("Hat" + n, f.transform.position.x, f.transform, ic);
        var prefabs = f.GetComponent<PlayerPrefabs>();
        // The blood and block-spark templates are hidden roots, not children of the fighter.
        prefabs.blood = Inactive(Obj("Blood", 0, 0, null, typeof(SpriteRenderer)));
        prefabs.block = Inactive(Obj("BlockSpark", 0, 0, null, typeof(SpriteRenderer)));
        var ah = f.GetComponent<AnimatorHandler>();
        ah.playerNum = n;
        ah.playWinSound = Art<AudioClip>("win", 2);
        ah.flawlessSound = Art<AudioClip>("flawless");
        // Each player's input has its own object, numbered like the fighter.
        Obj("Input" + n, 0, 0, null, typeof(InputHandler)).GetComponent<InputHandler>().player = n;
        return ah;
    }

    static void Fight()
    {
        Audio(Tagged("AudioHandler", "AudioHandler"), "fightMusic");
        Looks();
        PlayerPerks perks = Perks();

        // GameServer and GameClient share one object, its tag and both Stats components, and both
        // start disabled. Two Stats are added so each player gets one.
        GameObject controller = Tagged("GameController", "GameController", typeof(GameServer), typeof(GameClient), typeof(Stats), typeof(Stats));
        var gs = controller.GetComponent<GameServer>();
        var gc = controller.GetComponent<GameClient>();
        gs.enabled = gc.enabled = false;
        Stats[] stats = controller.GetComponents<Stats>();
        for (int i = 0; i < 2; i++)
        {
            // The first Stats found is player 1 and the second player 2. Each starts at 100 health
            // and stamina.
            stats[i].playerNumber = i + 1;
            stats[i].health = stats[i].stamina = 100;
        }
        gs.p1Stats = gc.p1Stats = stats[0];
        gs.p2Stats = gc.p2Stats = stats[1];
        // The controller gets its own ItemCont, which Host.Screen uses for the fighters' hats.
        // Looks also builds one on the tagged ItemCont object.
        ItemCont ic = Items(controller);
        gs.perks = perks;
        gs.soundPack2 = 1;
        gs.player1 = gc.player1 = Fighter(1, ic).transform;
        gs.player2 = gc.player2 = Fighter(2, ic).transform;

        var shaker = Tagged("CameraShaker", "CameraShaker", typeof(CameraShake)).GetComponent<CameraShake>();
        GameObject cam = MainCamera(typeof(CameraVerticalBlur), typeof(CameraChromaticAberration));
        // The camera hangs under the CameraShaker object.
        cam.transform.parent = shaker.transform;
        cam.GetComponent<CameraVerticalBlur>().blurMaterial = Art<Material>("verticalBlur");
        cam.GetComponent<CameraChromaticAberration>().chromaticAberrationMaterial = Art<Material>("chromaticAberration");
        // Scenery transforms for the shaker: the blackness below at y -6 and the curtains at x -8
        // and 8.
        shaker.blackness = Obj("Blackness", 0, -6, null).transform;
        shaker.c1 = Obj("Curtain1", -8, 0, null).transform;
        shaker.c2 = Obj("Curtain2", 8, 0, null).transform;
        shaker.pillar = Obj("Pillar", 0, 0, null).transform;
        shaker.back = Obj("Back", 0, 0, null).transform;
        shaker.punchShakeIntensity = 0.1f;
        shaker.blockShakeIntensity = 0.05f;

        var bm = Obj("Background", 0, 0, null, typeof(BackgroundManager)).GetComponent<BackgroundManager>();
        bm.width = 20;
        bm.height = 12;
        // Square is a hidden template whose Block draws through its own SpriteRenderer. The
        // background is 20 by 12.
        GameObject square = Inactive(Obj("Square", 0, 0, null, typeof(SpriteRenderer), typeof(Block)));
        var block = square.GetComponent<Block>();
        block.sr = square.GetComponent<SpriteRenderer>();
        block.pulseSpeed = 10;
        block.circleSpeed = 1;
        block.circleDistance = 0.05f;
        bm.square = square;
        shaker.bm = bm;

        var controls = Obj("Controls", 0, 0, null, typeof(ControlsShake)).GetComponent<ControlsShake>();
        controls.p1 = UIPart<RectTransform>("P1Attack", controls.transform);
        controls.p1Def = UIPart<RectTransform>("P1Block", controls.transform);
        controls.p2 = UIPart<RectTransform>("P2Attack", controls.transform);
        controls.p2Def = UIPart<RectTransform>("P2Block", controls.transform);
        gs.controlsShake = controls;

        var bell = Tagged("CounterCont", "CounterCont", typeof(RectTransform), typeof(CounterCont)).GetComponent<CounterCont>();
        // Each player text has a main text and a combo counter, whose texts Host.Screen prints.
        PlayerText[] texts = Enumerable.Range(1, 2).Select(p => {
            var t = Obj("P" + p + "Text", 0, 0, bell.transform, typeof(RectTransform), typeof(PlayerText)).GetComponent<PlayerText>();
            t.mainText = Obj("P" + p + "MainText", 0, 0, t.transform, typeof(TextMesh)).GetComponent<TextMesh>();
            t.comboCounter = Obj("P" + p + "Combo", 0, 0, t.transform, typeof(TextMesh)).GetComponent<TextMesh>();
            return t;
        }).ToArray();
        Animated("Bell", bell.transform);
        bell.p1 = texts[0];
        bell.p2 = texts[1];
        bell.rectP1 = texts[0].GetComponent<RectTransform>();
        bell.rectP2 = texts[1].GetComponent<RectTransform>();
        bell.bm = bm;
        bell.uiSlide = Art<AudioClip>("uiSlide", 2);
        // Reflection gives every public field of type AudioClip a clip named after the field
        // without "Sound". uiSlide, given an array above, is not of that type and keeps its value.
        foreach (var f in typeof(CounterCont).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(bell, Art<AudioClip>(f.Name.Replace("Sound", "")));
        gs.bell = bell;

        var ui = Tagged("UIServer", "UIServer", typeof(UIServer)).GetComponent<UIServer>();
        // UI health starts at 100, matching the Stats values.
        ui.health1 = ui.health2 = 100;
        ui.background1 = Animated("Background1", ui.transform);
        ui.background2 = Animated("Background2", ui.transform);
        ui.outline1 = Animated("Outline1", ui.transform);
        ui.outline2 = Animated("Outline2", ui.transform);
        // Two hidden trophies per player; Host counts the active ones.
        ui.trophies1 = Enumerable.Range(1, 2).Select(i => Inactive(UIPart<Image>("P1Trophy" + i, ui.transform).gameObject).GetComponent<Image>()).ToArray();
        ui.trophies2 = Enumerable.Range(1, 2).Select(i => Inactive(UIPart<Image>("P2Trophy" + i, ui.transform).gameObject).GetComponent<Image>()).ToArray();
        // Bars whose x scale Host.Bar prints as a percentage.
        ui.hp1 = UIPart<BarScaler>("P1Health", ui.transform);
        ui.hp2 = UIPart<BarScaler>("P2Health", ui.transform);
        ui.stamina1 = UIPart<BarScaler>("P1Stamina", ui.transform);
        ui.stamina2 = UIPart<BarScaler>("P2Stamina", ui.transform);
    }
}
