using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The "Menus" scene: MenuHub and its menus, the popups, the ship screens and the managers, with the names GameObject.Find
// looks for. Lists, prefabs and shared objects are wired here; every other empty reference gets a blank from Fill().
public static partial class Scenes
{
  // Scene objects that other scripts' fields of their type point at (instead of a blank).
  static readonly Dictionary<Type, Component> s_Shared = new Dictionary<Type, Component>();

  // Popups of the menus, by type (two shops: one may open over the other).
  static readonly (EPopupType type, Type script)[] MenuPopups =
  {
    (EPopupType.Info, typeof(InfoPopUp)), (EPopupType.DailyReward, typeof(DailyRewardPopUp)),
    (EPopupType.PerkInfo, typeof(PerkInfoPopUp)), (EPopupType.PerkUpgrade, typeof(PerkUpgradePopUp)),
    (EPopupType.Shop, typeof(ShopPopUp)), (EPopupType.Shop, typeof(ShopPopUp)),
    (EPopupType.BuyPremium, typeof(BuyPremiumPopUp)), (EPopupType.BuyConsumable, typeof(BuyConsumablePopUp)),
    (EPopupType.BuyShip, typeof(BuyShipPopUp)), (EPopupType.SelectWeapon, typeof(SelectWeaponPopUp)),
    (EPopupType.BuyConfirmation, typeof(BuyConfirmationPopUp)), (EPopupType.FullLives, typeof(FullLivesPopUp)),
    (EPopupType.NoLives, typeof(NoLivesPopUp)), (EPopupType.Language, typeof(LanguagePopUp)),
    (EPopupType.ExitConfirmation, typeof(ExitConfirmationPopUp)), (EPopupType.RankingDetails, typeof(RankingPopUp)),
  };

  static void BuildMenus()
  {
    s_Shared.Clear();
    PreparePerkLookups(new[] { typeof(ShipPerks), typeof(LockedShipPerks) }.Concat(MenuPopups.Select(p => p.script)).ToArray());
    // The menus' 2D camera: one world unit a screen pixel, looking down +z at the origin.
    Camera ortho = Root<Camera>("CameraOrtho");
    ortho.orthographic = true;
    ortho.orthographicSize = Screen.height * 0.5f;
    ortho.transform.position = new Vector3(0f, 0f, -500f);
    Root<Camera>("CameraScene");
    Root<Light>("SceneLight");
    // The promo build's menus hold its launcher, which goes on to "PromoInGame" once the first loading is done.
    if (Host.Launch == "promo") Root<PromoLauncher>("PromoLauncher");

    MenuHub hub = Share(Root<MenuHub>("MenuHub"));
    Share(Root<PopupManager>("PopUpManager"));
    Share(Root<SharedAssets>("SharedAssets"));
    SoundManager sound = Share(Root<SoundManager>("SoundManager"));
    Set(sound, "audioMenus", Text("Audio/AudioMenus.json"));
    Set(sound, "audioIngame", Text("Audio/AudioIngame.json"));
    Set(sound, "audioCredits", Text("Audio/AudioCredits.json"));
    Share(Root<CharacterManager>("CharacterManager"));
    Share(Root<DialogManager>("DialogManager"));
    MenuTouchScript touch = Share(Root<MenuTouchScript>("MenuTouchScript"));
    Set(touch, "orthoCamera", ortho);
    Set(touch, "shipMask", (LayerMask)(1 << ShipLayer));
    Root<MoveObject>("MoveObject");
    Root<MenuResponderKeys>("MenuResponderKeys");
    Set(Root<SaveManager>("SaveManager"), "menuScene", true);

    BuildPlayerShips();
    BuildShipPerks();
    BuildLockedShipPerks();
    BuildShipConsumables();
    ShipBiography bio = Share(Root<ShipBiography>("ShipBiography"));
    Set(bio, "alphaMax", 1f);
    Set(bio, "textNamePrefab", Child<tk2dTextMesh>(bio, "BiographyName").gameObject);
    Set(bio, "textDescriptionPrefab", Child<tk2dTextMesh>(bio, "BiographyDescription").gameObject);

    // MenuHub's own objects.
    Set(hub, "cameraOrtho", ortho);
    Set(hub, "sceneLoader", Child<SceneLoader>(hub, "SceneLoader"));
    Set(hub, "textShipNamePrefab", Child<tk2dTextMesh>(hub, "TextShipName").gameObject);
    Set(hub, "textBuyShipPricePrefab", Child<tk2dTextMesh>(hub, "TextBuyShipPrice").gameObject);
    Set(hub, "hudCounterTextPrefab", TextPrefab("HudCounterText"));
    Set(hub, "stripeCounterTextPrefab", TextPrefab("StripeCounterText"));
    Set(hub, "menus", new MenuBase[]
    {
      Menu<MenuMain>("MenuMain", EMenuType.Main), Menu<MenuOptions>("MenuOptions", EMenuType.Options),
      Menu<MenuPlay>("MenuPlay", EMenuType.Play), Menu<MenuHangar>("MenuHangar", EMenuType.Invalid),
      Menu<MenuAreaSelection>("MenuAreaSelection", EMenuType.AreaSelection),
      Menu<MenuScoreboardMain>("MenuScoreboardMain", EMenuType.ScoreBoardMain),
      Menu<MenuScoreboardFriends>("MenuScoreboardFriends", EMenuType.ScoreBoardFriends),
    });
    foreach (string dir in new[] { "Up", "Down", "Left", "Right" })
    {
      GameObject button = Button(Child(hub.gameObject, "ParentButton" + dir), "Button" + dir, hub.gameObject, "OnButton" + dir);
      Set(hub, "parentButton" + dir, button.transform.parent.gameObject);
      Set(hub, "button" + dir, button);
    }
    // The play and buy buttons carry their texts: the hub moves the one it hides aside.
    GameObject play = Button(hub.gameObject, "ButtonPlay", hub.gameObject, "OnButtonPlay");
    GameObject buy = Button(hub.gameObject, "ButtonBuyShip", hub.gameObject, "BuyShip");
    SetAll(hub, "buttonPlay", play, "buttonBuyShip", buy,
      "textMenuPlay", Child<tk2dTextMesh>(play, "textMenuPlay"), "textBuyShipTitle", Child<tk2dTextMesh>(buy, "textBuyShipTitle"));
    // The area around the ship in the middle of the screen that a tap hits (MenuTouchScript casts a ray at it).
    GameObject tapArea = Child(hub.gameObject, "ShipTapArea", typeof(BoxCollider));
    tapArea.GetComponent<BoxCollider>().size = new Vector3(300f, 300f, 10f);
    tapArea.layer = ShipLayer;
    Set(hub, "shipTapArea", tapArea);

    // The buttons (and the panel) the menus switch off hold their texts.
    Holding("MenuOptions", "buttonFacebook", "textLogIn", "textLogOut");
    Holding("MenuOptions", "buttonMoreGames", "textMoreGames");
    Holding("MenuOptions", "buttonAbout", "textAbout");
    Holding("MenuScoreboardMain", "buttonTopRank", "textTopRank");
    Holding("MenuScoreboardMain", "buttonMyRank", "textMyRank");
    Holding("MenuScoreboardMain", "askToLogin", "textLoginDescription");
    BuildMenuPanels();
    BuildPopups();

    foreach (GameObject root in s_Roots) Fill(root);
    s_Shared.Clear();
  }

  static int ShipLayer { get { return LayerMask.NameToLayer("player"); } }

  static T Share<T>(T c) where T : Component { s_Shared[typeof(T)] = c; return c; }

  static T Menu<T>(string name, EMenuType type) where T : MenuBase
  {
    T menu = Root<T>(name);
    Set(menu, "menuType", type);
    return menu;
  }

  // A tk2d button: clicked, it sends its method to the target (with itself where the handler takes a tk2dUIItem).
  static GameObject Button(GameObject parent, string name, GameObject target, string method)
  {
    GameObject go = Child(parent, name, typeof(tk2dUIItem), typeof(tk2dUITweenItem), typeof(tk2dUISoundItem), typeof(BoxCollider));
    tk2dUIItem item = go.GetComponent<tk2dUIItem>();
    item.sendMessageTarget = target;
    item.SendMessageOnClickMethodName = method;
    return go;
  }

  // A menu's object with its texts inside: switched off, it takes them along.
  static void Holding(string menuName, string field, params string[] texts)
  {
    MenuBase menu = s_Roots.Find(r => r.name == menuName).GetComponent<MenuBase>();
    GameObject go = Child(menu.gameObject, field);
    Set(menu, field, go);
    foreach (string text in texts) Set(menu, text, Child<tk2dTextMesh>(go, text));
  }

  static GameObject TextPrefab(string name) { return Prefab(name, typeof(tk2dTextMesh)); }

  static void BuildPlayerShips()
  {
    PlayerShips ships = Share(Root<PlayerShips>("PlayerShips"));
    var hangar = new MenuShipLookup[10];
    var mini = new MiniShipLookup[10];
    for (int i = 0; i < 10; i++)
    {
      hangar[i] = Child<MenuShipLookup>(ships, "HangarShip" + (EShipHull)i);
      Set(hangar[i], "shipType", (EShipHull)i);
      Set(hangar[i], "defaultScale", Vector3.one);
      mini[i] = Child<MiniShipLookup>(ships, "MiniShip" + (EShipHull)i);
      Set(mini[i], "hullType", (EShipHull)i);
      Set(mini[i], "defaultScale", Vector3.one);
    }
    Set(ships, "hangarShipLookups", hangar);
    Set(ships, "miniShipLookups", mini);
    Set(ships, "hoverCurve", Curve());
    Set(ships, "launchMoveCurve", Curve());
    Set(ships, "launchDustCurve", Curve());
    Set(ships, "launchDustEmissionCurve", Curve());
    Set(ships, "launchDustSystem", Children<ParticleSystem>(ships, "LaunchDust1", "LaunchDust2"));
    MenuLaunchPoses poses = Child<MenuLaunchPoses>(ships, "LaunchPoses");
    SetAll(poses, "stepCount", 3, "scaleMin", 0.8f, "scaleMax", 1.2f,
      "stepRotations", new[] { new Vector3(0f, 30f, 10f), new Vector3(0f, -30f, -10f), new Vector3(20f, 0f, 0f) });
    Set(ships, "launchPoses", poses);
  }

  static AnimationCurve Curve() { return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)); }

  static void BuildShipPerks()
  {
    ShipPerks perks = Share(Root<ShipPerks>("ShipPerks"));
    Set(perks, "iconScale", Vector3.one);
        var packs = new GameObject[7];
    var icons = new GameObject[7];
    for (int i = 0; i < 7; i++)
    {
      packs[i] = Child(perks.gameObject, "PerkPack" + (i + 1));
      icons[i] = Button(packs[i], i == 0 ? "Icon" : "Icon" + (i + 1), perks.gameObject, "OnUpgrade");
    }
    Set(perks, "perkPack", packs);
    Set(perks, "perkIcon", icons);
    Set(perks, "perkName", Children<tk2dTextMesh>(perks, Numbered("PerkName", 7)));
    // Each pack holds its level counters (current and max): a hidden pack, scaled to nothing, hides them.
    Set(perks, "perkLevelCurrent", packs.Select((p, i) => Child<HudCounter>(p, "PerkLevelCurrent" + (i + 1))).ToArray());
    Set(perks, "perkLevelMax", packs.Select((p, i) => Child<HudCounter>(p, "PerkLevelMax" + (i + 1))).ToArray());
    Set(perks, "perkLevelDivider", Children<tk2dTextMesh>(perks, Numbered("PerkLevelDivider", 7)));
    Set(perks, "whiteStripes", Numbered("WhiteStripe", 2).Select(n => Child(perks.gameObject, n)).ToArray());
    Set(perks, "glowEffect", Children<ParticleSystem>(perks, Numbered("PerkGlow", 7)));
  }

  static void BuildLockedShipPerks()
  {
    LockedShipPerks locked = Share(Root<LockedShipPerks>("LockedShipPerks"));
    Set(locked, "iconScale", Vector3.one);
        // Layouts for three (0-4), two (5-8) and one (9-11) consumable perks after dodge and weapon.
    var icons = new GameObject[12];
    for (int i = 0; i < 12; i++) icons[i] = Button(locked.gameObject, "LockedIcon" + (i + 1), locked.gameObject, "OnClick");
    Set(locked, "perkIcon", icons);
    Set(locked, "perkLevel", Children<HudCounter>(locked, Numbered("LockedPerkLevel", 12)));
  }

  static void BuildShipConsumables()
  {
    ShipConsumables consumables = Share(Root<ShipConsumables>("ShipConsumables"));
    Set(consumables, "iconScale", Vector3.one);
    DotLookup dots = Child<DotLookup>(consumables, "DotLookup");
    Set(dots, "fullPrefab", Prefab("DotFull"));
    Set(dots, "emptyPrefab", Prefab("DotEmpty"));
    Set(consumables, "dotLookup", dots);
    var icons = new GameObject[6];
    var buttons = new tk2dUIItem[6];
    for (int i = 0; i < 6; i++)
    {
      icons[i] = Button(consumables.gameObject, i == 0 ? "Icon" : "Icon" + (i + 1), consumables.gameObject, "OnBuy");
      buttons[i] = icons[i].GetComponent<tk2dUIItem>();
    }
    Set(consumables, "consumableIcon", icons);
    Set(consumables, "consumableButton", buttons);
    Set(consumables, "glowEffect", Children<ParticleSystem>(consumables, Numbered("ConsumableGlow", 6)));
  }

  // The prefabs the menus copy their list items from.
  static void BuildMenuPanels()
  {
    var area = (MenuAreaSelection)s_Roots.Find(r => r.name == "MenuAreaSelection").GetComponent<MenuAreaSelection>();
    Set(area, "openPanelPrefab", Panel<AreaOpenPanel>("AreaOpenPanel"));
    Set(area, "lockedPanelPrefab", Panel<AreaLockedPanel>("AreaLockedPanel"));
    var board = s_Roots.Find(r => r.name == "MenuScoreboardMain").GetComponent<MenuScoreboardMain>();
    Set(board, "myScorePrefab", Panel<RankingItemPanel>("MyScorePanel"));
    Set(board, "rankingScorePrefab", Panel<RankingItemPanel>("RankingScorePanel"));
  }

  static GameObject Panel<T>(string name) where T : MonoBehaviour
  {
    GameObject go = Prefab(name, typeof(T));
    Fill(go);
    return go;
  }

  static void BuildPopups()
  {
    var popups = new List<PopUp>();
    int shops = 0;
    foreach (var (type, script) in MenuPopups)
    {
      string name = script.Name + (type == EPopupType.Shop && shops++ > 0 ? shops.ToString() : "");
      var popup = (PopUp)Root(name, script).GetComponent(script);
      Set(popup, "type", type);
      if (popup is ShopPopUp)
      {
        Set(popup, "panelPrefab", Panel<PremiumItemPanel>("PremiumItemPanel"));
        foreach (string glow in new[] { "itemGlowOrbPrefab", "itemGlowCubePrefab", "itemGlowLifePrefab" })
          Set(popup, glow, Prefab(glow.Replace("Prefab", ""), typeof(ParticleSystem)));
        ShopLists(popup);
      }
      popups.Add(popup);
    }
    Set(s_Shared[typeof(PopupManager)], "popups", popups.ToArray());
  }

  // A shop's lists: each list's content inside its scroll area (the shop shows one scroll area at a time).
  static void ShopLists(PopUp shop)
  {
    foreach (string list in new[] { "Lives", "Cubes", "Orbs" })
    {
      var area = Child<tk2dUIScrollableArea>(shop, "scrollingList" + list);
      SetAll(shop, "scrollingList" + list, area, "listContent" + list, Child(area.gameObject, "listContent" + list));
    }
  }
}
