using System;
using UnityEngine;

// The "Credits" scene: CreditsManager scrolling the credit texts over the tunnel, background and structures of a run (their
// managers and pools as the InGame scene has them, in credits mode), with its cameras ("CameraCredits" the 2D one, which the
// faders look for), SoundManager and MenuTouchScript (a tap ends the credits). Fill() blanks the rest.
public static partial class Scenes
{
  // Scripts of the other scenes whose references stay empty here.
  static readonly Type[] s_NotInCredits = { typeof(MenuHub), typeof(PopupManager), typeof(PlayerShips), typeof(CharacterManager) };

  static void BuildCredits()
  {
    s_Shared.Clear();
    foreach (Type t in s_NotInCredits) s_NeverBlank.Add(t);

    // Cameras: the 2D one (texts and fades), the skybox, the tunnel, the background and the beat lines.
    Camera ortho = Root<Camera>("CameraCredits");
    ortho.orthographic = true;
    ortho.orthographicSize = Screen.height * 0.5f;
    ortho.transform.position = new Vector3(0f, 0f, -500f);
    Camera skybox = Root<Camera>("CameraSkybox");
    Camera tunnel = Root<Camera>("CameraTunnel");
    Camera background = Root<Camera>("CameraBackground");
    Camera beat = Root<Camera>("CameraMusicBeat");
    Root<Light>("SceneLight");

    CreditsManager credits = Root<CreditsManager>("CreditsManager");
    SoundManager sound = Share(Root<SoundManager>("SoundManager"));
    Set(sound, "audioMenus", Text("Audio/AudioMenus.json"));
    Set(sound, "audioIngame", Text("Audio/AudioIngame.json"));
    Set(sound, "audioCredits", Text("Audio/AudioCredits.json"));
    Share(Root<SharedAssets>("SharedAssets"));
    MenuTouchScript touch = Root<MenuTouchScript>("MenuTouchScript");
    SetAll(touch, "orthoCamera", ortho, "creditsManager", credits);

    // The tunnel, background and structures, in credits mode, with the pools they take their pieces from.
    TunnelSegments segments = Share(Root<TunnelSegments>("TunnelSegments"));
    InGameBackground sceneBackground = Share(Root<InGameBackground>("InGameBackground"));
    StructureManager structures = Share(Root<StructureManager>("StructureManager"));
    // The pools they share with InGame (the tunnel's distances set on TunnelSegments).
    BuildTunnelPools();
    Set(segments, "credits", true);
    Set(structures, "credits", true);
    Set(sceneBackground, "m_BackgroundCamera", background);

    // The materials the pieces take, coloured from ColorData's credits pockets.
    MaterialScript backgroundMaterial = CreditsMaterial("MaterialBackground", EMaterialColor.Background);
    MaterialScript foregroundMaterial = CreditsMaterial("MaterialForeground", EMaterialColor.Foreground);
    MaterialScript structureMaterial = CreditsMaterial("MaterialStructure", EMaterialColor.Structure);

    LineNova nova = Root<LineNova>("LineNova");
    SetAll(nova, "m_CreditsManager", credits, "prefabLine", Prefab("BeatLine", typeof(LineRenderer)).GetComponent<LineRenderer>());

    GameObject textParent = Root("TextParent");
    textParent.transform.position = new Vector3(0f, -Screen.height * 0.5f, 0f);
    SetAll(credits,
      "sceneLoader", Child<SceneLoader>(credits, "SceneLoader"),
      "cameraSkybox", skybox, "cameraOrtho", ortho, "cameraTunnel", tunnel, "cameraBackground", background, "cameraMusicBeat", beat,
      "backgroundEffect", nova, "tunnelSegments", segments, "sceneBackground", sceneBackground, "structureManager", structures,
      "prefabTunnelPieces", s_Shared[typeof(PrefabTunnelPieces)], "prefabStructures", s_Shared[typeof(PrefabStructures)],
      "prefabBackgroundObjects", s_Shared[typeof(PrefabBackgroundObjects)],
      "textParent", textParent, "titlePrefab", TextPrefab("CreditsTitle"), "descriptionPrefab", TextPrefab("CreditsDescription"),
      "marginPrefab", TextPrefab("CreditsMargin"), "titleGlow", Effect("CreditsTitleGlow"), "descriptionGlow", Effect("CreditsDescriptionGlow"),
      "textScreenTitle", Child<tk2dTextMesh>(credits, "TextScreenTitle"), "effectScreenTitle", Child<ParticleSystem>(credits, "EffectScreenTitle"),
      "backgroundMaterial", backgroundMaterial, "foregroundMaterial", foregroundMaterial, "structureMaterial", structureMaterial,
      "titleColor", new Vector3(255f, 255f, 255f), "descriptionColor", new Vector3(204f, 204f, 204f));

    foreach (GameObject root in s_Roots) Fill(root);
    foreach (Type t in s_NotInCredits) s_NeverBlank.Remove(t);
    s_Shared.Clear();
  }

  static MaterialScript CreditsMaterial(string name, EMaterialColor color)
  {
    MaterialScript material = Root<MaterialScript>(name);
    SetAll(material, "chosenMaterial", new Material((Shader)null) { name = name }, "colorType", color);
    return material;
  }
}
