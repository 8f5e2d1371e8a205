// The scenes Title, Load, Menu and Store, built as Unity's player would load them (the scene files
// are not part of this source): just the objects and prefabs that the scripts look up or hold,
// the buttons wired with UIButtonMessage to the handlers in src/.
using System;
using UnityEngine;

/// <summary>
/// Scene builders are registered by name, and Host builds one when that scene is loaded. Main calls
/// Register before loading Title.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Title", Title);
        Host.RegisterScene("Load", Load);
        Host.RegisterScene("Menu", Menu);
        Host.RegisterScene("Store", Store);
    }

    /// <summary>
    /// A null parent makes the object a scene root. Components are added in the order given.
    /// </summary>
    private static GameObject Node(GameObject goParent, string strName, params Type[] types)
    {
        GameObject go = new GameObject(strName);
        if (goParent != null)
        {
            go.transform.parent = goParent.transform;
        }
        foreach (Type t in types)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>
    /// Makes a child holding only T and returns that component, for setting its fields.
    /// </summary>
    private static T Add<T>(GameObject goParent, string strName) where T : Component
    {
        return Node(goParent, strName, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// A tap on the child sends functionName to target through UIButtonMessage. Both are set right
    /// after the component is added.
    /// </summary>
    private static GameObject Button(GameObject goParent, string strName, GameObject goTarget, string strFunction)
    {
        UIButtonMessage button = Add<UIButtonMessage>(goParent, strName);
        button.target = goTarget;
        button.functionName = strFunction;
        return button.gameObject;
    }

    /// <summary>
    /// The scale is uniform in x and y with z kept at 1. The wheel items rely on this:
    /// MusicDraggablePanel.Init takes the item whose x scale is about 1 as the main one.
    /// </summary>
    private static GameObject Place(GameObject go, float fX, float fY, float fScale)
    {
        go.transform.localPosition = new Vector3(fX, fY, 0f);
        go.transform.localScale = new Vector3(fScale, fScale, 1f);
        return go;
    }

    // The UI root holds the scene's script and the camera, which listens.
    private static GameObject Root(params Type[] types)
    {
        // Every tap path of a scene begins with "/UI Root (3D)".
        GameObject goRoot = Node(null, "UI Root (3D)", types);
        // MusicDraggablePanel.StopMusic finds the AudioListener and stops the AudioSource beside
        // it, so both are placed on this one object.
        Node(goRoot, "Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource));
        return goRoot;
    }

    private static void Title()
    {
        GameObject goRoot = Root(typeof(global::Title));
        GameObject goMenu = Node(goRoot, "PanelMenu", typeof(TitleDraggablePanel));
        for (int i = 1; i <= 3; i++)
        {
            // For i of 1, 2 and 3 the items sit at x -200, 0 and 200. Only Item2 has scale 1; the
            // others are at 0.8.
            Add<UISprite>(Place(Node(goMenu, "Item" + i, typeof(TitleDraggableItem)), (i - 2) * 200f, 0f, i == 2 ? 1f : 0.8f), "Sprite");
        }
        GameObject goChoise = Node(goRoot, "PanelChoise");
        Place(Add<UISprite>(goChoise, "ChoiseL").gameObject, -110f, -95f, 1f);
        Place(Add<UISprite>(goChoise, "Sprite (ChoiseR)").gameObject, 140f, -95f, 1f);
        // Built without a parent and passed through Host.Prefab before TitleMiddle keeps it as
        // m_goBox.
        GameObject goBox = Host.Prefab(Node(null, "Box", typeof(UISprite), typeof(TweenPosition), typeof(TweenColor)));
        Add<TitleMiddle>(goRoot, "PanelUI").m_goBox = goBox;
    }

    private static void Load()
    {
        GameObject goLoad = Node(Root(typeof(global::Load)), "PanelLoad");
        Add<UISprite>(Node(goLoad, "UI"), "Sprite (Help)");
        Add<UITexture>(goLoad, "Logo");
    }

    private static void Menu()
    {
        GameObject goRoot = Root(typeof(global::Menu));
        global::Menu menu = goRoot.GetComponent<global::Menu>();
        Add<UILabel>(Node(goRoot, "PanelTopRight"), "Achievement");
        GameObject goTopLeft = Node(goRoot, "PanelTopLeft");
        Add<UILabel>(goTopLeft, "LePoint");
        Button(goTopLeft, "Back", goRoot, "OnBackClick");
        menu.m_PrefabGetLePoint = Button(goTopLeft, "GetLePoint", goRoot, "OnGetLePointClick");
        // Inactive, so tap cannot reach it through GameObject.Find until something activates it.
        menu.m_PrefabGetLePoint.SetActive(false);
        GameObject[] helps = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            helps[i] = Host.Prefab(Node(null, "MenuHelp" + (i + 1), typeof(MenuHelp)));
            // Pages 1 to 3 match the sprite names MenuHelp1 to MenuHelp3. MenuHelp.OnClick saves
            // the page number to mark it seen.
            helps[i].GetComponent<MenuHelp>().m_iPage = i + 1;
            Add<UISprite>(helps[i], "Sprite").spriteName = "MenuHelp" + (i + 1);
        }
        menu.m_PrefabHelp1 = helps[0];
        menu.m_PrefabHelp2 = helps[1];
        menu.m_PrefabHelp3 = helps[2];

        // Five song slots, the middle one centred.
        GameObject goMusic = Node(goRoot, "PanelMusic", typeof(MusicDraggablePanel));
        GameObject goMain = null;
        for (int i = 0; i < 5; i++)
        {
            // For i from 0 to 4, y runs 200, 100, 0, -100, -200 at x -200. Only Item2, at y 0, has
            // scale 1 and becomes the wheel's centred main item.
            GameObject goItem = Place(Node(goMusic, "Item" + i, typeof(MusicDraggableItem)), -200f, (2 - i) * 100f, i == 2 ? 1f : 0.8f);
            Add<UILabel>(goItem, "Time");
            Add<UITexture>(goItem, "Name");
            // After the loop goMain is Item2.
            goMain = i == 2 ? goItem : goMain;
        }
        GameObject goSong = Node(goRoot, "PanelSong");
        Add<UITexture>(Node(goSong, "PanelLogo"), "Logo");
        GameObject goCount = Node(goSong, "PanelCount");
        foreach (string strName in new string[] { "Time", "Seg", "Score", "Hit", "MaxHit", "Mis" })
        {
            Add<UILabel>(goCount, strName);
        }
        // The Bomb and Hard buttons send their messages to the centred item, not to the panel.
        GameObject goBomb = Button(goSong, "Bomb", goMain, "OnBombClick");
        Add<UISlicedSprite>(goBomb, "Background");
        Add<UISprite>(goBomb, "Sprite (Forbit)");
        Add<UISlicedSprite>(Node(goSong, "Rank"), "Background");
        for (int i = 0; i < 3; i++)
        {
            // Hard0 to Hard2 send OnHard0Click to OnHard2Click.
            Add<UISprite>(Button(goSong, "Hard" + i, goMain, "OnHard" + i + "Click"), "Value");
        }
        // MusicDraggablePanel.OnClick loads the Store only when the centred slot is the empty one.
        // Otherwise it saves the song and difficulty and loads the game.
        Button(goSong, "Store", goMusic, "OnClick");
        Add<UISprite>(goSong, "Replay");
        Add<PackedSprite>(Node(goRoot, "PanelChoise"), "Play");

        GameObject goAchievement = Node(goRoot, "PanelAchievement", typeof(AchievementDraggablePanel));
        Node(goAchievement, "Grid", typeof(UIGrid));
        GameObject goDlg = Host.Prefab(Node(null, "AchievementDlg", typeof(AchievementDlg)));
        Add<UISprite>(goDlg, "Sprite");
        Add<UILabel>(goDlg, "Score");
        GameObject goItemPrefab = Host.Prefab(Node(null, "Achievement", typeof(AchievementDraggableItem)));
        Add<UISprite>(goItemPrefab, "Sprite");
        // The dialog prefab is reached through the item prefab, and the item prefab through the
        // panel.
        goItemPrefab.GetComponent<AchievementDraggableItem>().m_PrefabAchievementDlg = goDlg;
        goAchievement.GetComponent<AchievementDraggablePanel>().m_PrefabItem = goItemPrefab;
    }

    private static void Store()
    {
        // StorePool sits on the root beside Store and holds the LoadStore prefab.
        GameObject goRoot = Root(typeof(global::Store), typeof(StorePool));
        GameObject goLoadStore = Host.Prefab(Node(null, "LoadStore"));
        Add<UISprite>(goLoadStore, "LoadTip");
        Add<UISprite>(goLoadStore, "Sprite (GetStoreBomb)");
        Add<UISprite>(goLoadStore, "Sprite (Loop)");
        Button(goLoadStore, "OK", null, "OnOKClick");
        Button(goLoadStore, "Cancel", null, "OnCancelClick");
        goRoot.GetComponent<StorePool>().m_PrefabLoadStore = goLoadStore;

        GameObject goPanel = Node(goRoot, "Panel");
        StoreGlidePanel glide = Add<StoreGlidePanel>(goPanel, "StoreGlide");
        Add<UILabel>(goPanel, "Page1");
        Add<UILabel>(goPanel, "Page2");
        // Left and Right send messages of those names to the StoreGlide object.
        Button(goPanel, "Left", glide.gameObject, "Left");
        Button(goPanel, "Right", glide.gameObject, "Right");
        Button(goPanel, "Back", goRoot, "OnBackClick");
        for (int i = 1; i <= 4; i++)
        {
            UISlicedSprite usType = Add<UISlicedSprite>(Button(goPanel, "Type" + i, glide.gameObject, "OnType" + i + "Click"), "Background");
            // GetField without binding flags finds only public fields, so m_usType1 to m_usType4
            // must be public instance fields of exactly these names.
            typeof(StoreGlidePanel).GetField("m_usType" + i).SetValue(glide, usType);
        }

        // All six items share this one download prefab.
        GameObject goDownLoad = Host.Prefab(Node(null, "StoreMenuDownLoad", typeof(StoreGlideItemDownLoad)));
        glide.m_Items = new StoreGlideItem[6];
        for (int i = 0; i < 6; i++)
        {
            // Each item is a button on the StoreGlide object that sends OnItem0Click to
            // OnItem5Click back to that same object. StoreGlideItem is added onto the button
            // itself.
            GameObject goItem = Button(glide.gameObject, "Item" + i, glide.gameObject, "OnItem" + i + "Click");
            glide.m_Items[i] = goItem.AddComponent<StoreGlideItem>();
            glide.m_Items[i].m_PrefabStoreMenuDownLoad = goDownLoad;
            Add<UITexture>(goItem, "Logo");
            Add<UITexture>(goItem, "Name");
            // This gives child names such as "Sprite (Hard0)" and "Sprite (New)".
            foreach (string strName in new string[] { "Hard0", "Hard1", "Hard2", "Install", "LePoint", "New" })
            {
                Add<UISprite>(goItem, "Sprite (" + strName + ")");
            }
            Add<UILabel>(goItem, "Info");
            Add<UILabel>(goItem, "LePoint");
            Add<UISlider>(goItem, "Progress Bar");
        }

        GameObject goBuy = Host.Prefab(Node(null, "Buy", typeof(Buy)));
        GameObject goTip = Node(goBuy, "Tip");
        Add<UITexture>(goTip, "Logo");
        Add<UITexture>(goTip, "Name");
        Add<UILabel>(goTip, "Info");
        Add<UISlider>(goTip, "Progress Bar");
        // Both buttons of the Buy prefab send to its root, which holds Buy.
        Button(goTip, "OK", goBuy, "OnOKClick");
        Button(goTip, "Cancel", goBuy, "OnCancelClick");
        glide.m_PrefabBuy = goBuy;

        GameObject goServerTip = Host.Prefab(Node(null, "ServerTip", typeof(ServerTip)));
        Add<UITexture>(goServerTip, "Tip");
        // The Hide button targets the ServerTip object itself.
        Button(goServerTip, "Hide", goServerTip, "OnHideClick");
        glide.m_PrefabServerTip = goServerTip;
    }
}
