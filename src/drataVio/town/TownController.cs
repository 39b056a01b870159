/*
 * Runs the town scene. Taps on buildings, icons and decorations become selection, menus or
 * actions. Buildings, ware icons and decorations are redrawn when the town, map, group, user or
 * wares models raise change events. Visit mode shows another profile's town, and while it is on,
 * every model handler returns early. ResetTownVisit leaves visit mode by replaying all handlers
 * against the player's own models. The nested view states call VisitTown and ResetTownVisit on
 * enter and leave. The battle states also hide and show scene objects through BaseState's
 * PrepareBattle and UnprepareBattle.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town {
  public class TownController : AView, IBattleView {
    public readonly static Color hoveredColor = new Color32(153, 153, 153, 255);
    public readonly static Color selectedColor = new Color32(135, 135, 135, 255);
    public readonly static Color npcColor = new Color32(220, 181, 41, 255);

    public readonly static Color groupDefaultColor = new Color32(196, 196, 196, 255);

    public readonly static Dictionary<int, Color> groupColors = new Dictionary<int, Color> {
      {1, new Color32(74, 74, 74, 255)},
      {2, new Color32(68, 100, 163, 255)},
      {3, new Color32(43, 123, 73, 255)},
      {4, new Color32(142, 142, 142, 255)},
      {5, new Color32(241, 108, 224, 255)},
      {6, new Color32(210, 74, 74, 255)},
      {7, new Color32(255, 255, 255, 255)},
      {8, new Color32(255, 200, 0, 255)}
    };

    private static readonly HashSet<string> specialEventTags = new HashSet<string> {
      "xmasEvent", "halloweenEvent", "halloweenBoss"
    };

    /// <summary>
    /// Maps a transport's ware type to the tag of the ware building that shows its transport icon.
    /// Here each type maps to a tag of the same name.
    /// </summary>
    private static readonly StringDictionary WARETYPE_TO_SHOP = new StringDictionary {
        {"cattle", "cattle"},
        {"gold", "gold"},
        {"fur", "fur"},
        {"wood", "wood"},
    };

    public TownCameraController cameraController;
    public battle.TownBattleController battleController;

    /// <summary>
    /// Each building is keyed by its GameObject tag in DoInit, so every entry needs a distinct tag.
    /// </summary>
    public BuildingController[] buildingList;
    /// <summary>
    /// PrepareBattle and UnprepareBattle switch these two sets in opposite directions.
    /// </summary>
    public GameObject[] hideDuringBattle;
    public GameObject[] showDuringBattle;

    public DecorationController[] townDecorations;
    public GameObject standaloneFX;

    private IUserProfileable _owner;

    /// <summary>
    /// False during battle visits and the intro. ProcessTouch then ignores every tap, and visit
    /// icons are adjusted to match.
    /// </summary>
    private bool _interactable = true;

    private Dictionary<string, BuildingController> _buildings;
    /// <summary>
    /// Subset of _buildings that are ware buildings, under the same tag keys.
    /// </summary>
    private Dictionary<string, WareBuildingController> _wareBuildings;
    /// <summary>
    /// Decorations that are both visitable and currently shown. UpdateTownDecorations rebuilds this
    /// list, and AdjustAllWaresIcons walks it.
    /// </summary>
    private List<VisitableDecorationController> _activeVisitableTownDecorations = new List<VisitableDecorationController>();

    /// <summary>
    /// True while another profile's town or the intro is shown. Model change handlers skip their
    /// work while it is set.
    /// </summary>
    private bool _visitMode = false;
    /// <summary>
    /// Screen position where the most recent touch began, used to tell a tap from a drag.
    /// </summary>
    private Vector2 _touchStartPos;
    
    protected override void DoInit() {
      // ToDictionary throws on a duplicate tag.
      _buildings = buildingList.ToDictionary(b => b.tag, b => b);
      _wareBuildings = buildingList.OfType<WareBuildingController>().ToDictionary(b => b.tag, b => b);
      foreach (var ac in townDecorations.OfType<VisitableDecorationController>()) {
        ac.Init();
      }
      standaloneFX.SetActive(false);
      cameraController.SetState(TownCameraController.STATE_DEFAULT);
    }

    void Update() {
      // A release counts as a tap only within 100 px of where the touch began. For example, a
      // touch from (500,300) to (560,340) is about 72 px and counts as a tap. A longer drag only
      // pans the camera.
      if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
        _touchStartPos = Input.GetTouch(0).position;

      } else if (Utilities.IsNonUIClick() && Vector2.Distance(_touchStartPos, Input.GetTouch(0).position) < 100) {
        ProcessTouch(Input.GetTouch(0).position);
      }
    }

    /// <summary>
    /// Subscriptions here are paired with removals in OnDisable, so a disabled town gets no model
    /// events.
    /// </summary>
    void OnEnable() {
      Town.Changed += OnTownChanged;
      Map.Changed += OnMapChanged;
      Group.Changed += OnGroupChanged;
      Models.AddListener(Models.Types.user | Models.Types.wares, OnUserOrWaresChanged);
    }

    void OnDisable() {
      Town.Changed -= OnTownChanged;
      Map.Changed -= OnMapChanged;
      Group.Changed -= OnGroupChanged;
      Models.RemoveListener(OnUserOrWaresChanged);
    }

    void OnTownChanged() {
      if (_visitMode) {
        return;
      }
      RefreshDisplay(Models.town.buildings);
    }

    void RefreshDisplay(Dictionary<string, Town.Building> buildings) {
      foreach (var kv in _buildings) {
        // Looks up every building tag in the model dictionary, so the model must contain each tag
        // or the indexer throws.
        kv.Value.SetData(buildings[kv.Key]);
      }
    }

    void OnGroupChanged() {
      if (_visitMode) {
        return;
      }
      if (Models.user.hasGroup) {
        ShowAsGroupTown(Models.group);
      } else {
        ShowAsNeutralTown();
      }
    }

    void UpdateTownDecorations() {
      _activeVisitableTownDecorations.Clear();
      foreach (var dc in townDecorations) {
        
        // MaybeShow reports whether the decoration is shown. Only shown visitable decorations are
        // tracked.
        bool shown = dc.MaybeShow(Models.user);
        if (shown && dc is VisitableDecorationController) {
          _activeVisitableTownDecorations.Add(dc as VisitableDecorationController);
        }
      }
    }

    void AdjustAllWaresIcons() {
      foreach (var visDec in _activeVisitableTownDecorations) {
        Wares.DecorationWares waresInfo;
        // When the position has no entry, TryGetValue leaves waresInfo null, and that null is
        // passed on to the icon.
        Models.wares.decorations.TryGetValue(visDec.GetPosition(), out waresInfo);
        visDec.AdjustWaresIcon(waresInfo);
      }
    }

    void OnUserOrWaresChanged(Models.Types types) {
      if (_visitMode) {
        return;
      }
      // The type is a bit flag set, so a single call can carry both user and wares changes.
      if ((types & Models.Types.user) != 0) {
        UpdateTownDecorations();
      }
      if ((types & Models.Types.wares) != 0) {
        foreach (var shopTag in Models.wares.buildings.Keys) {
          WareBuildingController building;
          if (_wareBuildings.TryGetValue(shopTag, out building)) {
            building.AdjustWaresIcon(shopTag);
          }
        }
        if (_activeVisitableTownDecorations.Count == 0) {
          //decorations show only if we have atleast 1 waresInfo. this hides decorations after waresInfo collection
          UpdateTownDecorations();
        }
      }
      // Runs on every call outside visit mode, even a user-only change, so icons follow a freshly
      // rebuilt decoration list.
      AdjustAllWaresIcons();
    }

    void OnMapChanged() {
      foreach (var tr in Models.map.transports.Values) {
        // Both lookups use the indexer, so every transport's ware type needs a mapping and a
        // matching ware building.
        var shopTag = WARETYPE_TO_SHOP[tr.wareType];
        _wareBuildings[shopTag].AdjustTransportIcon(shopTag, tr);
      }
    }

    void ProcessTouch(Vector2 pos) {
      if (!_interactable) {
        return;
      }
      if (_visitMode) {
        ProcessVisitTouch(pos);
        return;
      }

      // Casts up to 1000 units, and the tag of the hit object decides the action. Building tags
      // sit on the parent of the hit collider, and for a for-sale icon two levels up. A miss
      // closes the building menu and clears the selection.
      var ray = Camera.main.ScreenPointToRay(pos);
      RaycastHit hit;
      if (Physics.Raycast(ray, out hit, 1000f)) {
        if (hit.transform.CompareTag("building")) {
          string type = hit.transform.parent.tag;
          SelectBuilding(type);
          UiController.headUpDisplay.ShowBuildingMenu(type);
        } else if (hit.transform.CompareTag("forSaleIcon")) {
          string type = hit.transform.parent.parent.tag;
          SelectBuilding(type);
          UiController.headUpDisplay.ShowBuildingMenu(type);
        } else if (hit.transform.CompareTag("waresIcon")) {
          hit.transform.GetComponent<WaresIcon>().OnClick(pos);
        } else if (specialEventTags.Contains(hit.transform.tag)) {
          // For event objects the object's tag is also the name of the window to show.
          Window.Show(hit.transform.tag);
        } else if (hit.transform.CompareTag("decoration")) {
          hit.transform.GetComponent<VisitableDecorationController>().OnClickShowVisitors();
        } else if (hit.transform.CompareTag("decorationWaresIcon")) {
          hit.transform.GetComponent<DecorationWaresIcon>().OnClick(pos);
        }
      } else {
        UiController.headUpDisplay.HideBuildingMenu();
        UnselectAllBuildings();
      }
    }

    void ProcessVisitTouch(Vector2 pos) {
      var ray = Camera.main.ScreenPointToRay(pos);
      RaycastHit hit;
      // In visit mode the ray is shorter, at 100 units, and only visit icons and decorations
      // respond.
      if (Physics.Raycast(ray, out hit, 100f)) {
        if (hit.transform.CompareTag("visitIcon")) {
          hit.transform.GetComponent<VisitIcon>().OnClick();
        }
        else if (hit.transform.CompareTag("decoration")) {
          hit.transform.GetComponent<VisitableDecorationController>().OnClickVisit();
        }
      }
    }

    /// <summary>
    /// Hovers the matching building and unhovers all others. A type that matches no key unhovers
    /// every building.
    /// </summary>
    void HoverBuilding(string type) {
      foreach (var kv in _buildings) {
        if (kv.Key == type) {
          kv.Value.Hover();
        } else {
          kv.Value.Unhover();
        }
      }
    }

    void UnhoverAllBuildings() {
      foreach (var kv in _buildings) {
        kv.Value.Unhover();
      }
    }

    /// <summary>
    /// Selects the matching building and unselects the rest. An unknown type unselects all of them.
    /// </summary>
    void SelectBuilding(string type) {
      foreach (var kv in _buildings) {
        if (kv.Key == type) {
          kv.Value.Select();
        } else {
          kv.Value.Unselect();
        }
      }
    }

    void UnselectAllBuildings() {
      foreach (var b in _buildings.Values) {
        b.Unselect();
      }
    }

    void UnhoverAndUnselectAllBuildings() {
      foreach (var b in _buildings.Values) {
        b.UnhoverAndUnselect();
      }
    }

    void VisitTown(IUserProfileable userProfileable, bool interactable) {
      // States pass the profile through an "as" cast, so a profile that is not IUserProfileable
      // arrives here as null and is rejected.
      if (userProfileable == null) {
        throw new ArgumentNullException("userProfileable");
      }

      _visitMode = true;
      _interactable = interactable;

      // Hides objects on these layers while another town is shown. ResetTownVisit and
      // BattleDefenseState undo this.
      cameraController.IgnoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
      cameraController.IgnoreLayer(TownCameraController.IGNORE_DURING_VISIT_AND_INTRO_LAYER);

      _owner = userProfileable;

      if (userProfileable.group == null) {
        ShowAsNeutralTown();
      } else {
        ShowAsGroupTown(userProfileable.group);
      }

      foreach (var kv in _buildings) {
        // Shows each building in its simple form, flagged by whether the visited profile has built
        // it.
        kv.Value.SetSimple(userProfileable.builtBuildings.Contains(kv.Key));
      }
      DecorateTown(userProfileable);

      // Closes menus and clears selection, so nothing from the player's own town stays on screen.
      UiController.headUpDisplay.HideBuildingMenu();
      Window.HideSilently();
      UnhoverAndUnselectAllBuildings();

    }

    public void ResetTownVisit() {
      // The flag is cleared before the handlers run, because each handler returns early while
      // visit mode is on.
      _visitMode = false;
      _interactable = true;
      cameraController.UnignoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
      cameraController.UnignoreLayer(TownCameraController.IGNORE_DURING_VISIT_AND_INTRO_LAYER);
      OnTownChanged();
      OnMapChanged();
      OnGroupChanged();
      // Passes the group flag as well, but this handler acts only on the user and wares bits.
      OnUserOrWaresChanged(Models.Types.user | Models.Types.group | Models.Types.wares);
    }

    public void UpdateOwner(IUserProfileable profile) {
      // Only valid during a visit; otherwise it logs an error and leaves the town unchanged.
      if (!_visitMode) {
        Debug.LogError("UpdateOwner(), but not in visitMode");
        return;
      }
      _owner = profile;
      DecorateTown(profile);
    }

    /// <summary>
    /// Reads _interactable, so VisitTown sets that flag before calling this method.
    /// </summary>
    private void DecorateTown(IUserProfileable profile) {
      foreach (var dc in townDecorations) {
        bool shown = dc.MaybeShow(profile);
        if (shown && dc is VisitableDecorationController) {
          (dc as VisitableDecorationController).AdjustVisitIcon(_interactable);
        }
      }
    }

    void ShowAsGroupTown(IGroupProfile group) {
    }

    void ShowAsNeutralTown() {
    }

    /// <summary>
    /// While the intro runs, the town is put into visit mode so model events are ignored. Input,
    /// the camera controller and decorations are turned off, and the camera is posed at the intro
    /// end. When the intro finishes, everything is re-enabled and ResetTownVisit redraws the
    /// player's own town.
    /// </summary>
    public void PrepareForIntro(bool introRunning) {
      _interactable = !introRunning;
      _visitMode = introRunning;
      cameraController.SetActive(!introRunning);
      foreach (var dc in townDecorations) {
        dc.SetActive(!introRunning);
      }
      if (introRunning) {
        cameraController.SetState(TownCameraController.STATE_INTRO_END);
      } else {
        ResetTownVisit();
      }
    }

    public IUserProfileable GetOwner() {
      return _owner;
    }

    public ABattleController GetBattle() {
      return battleController;
    }

    public override ACameraController GetCamera() {
      return cameraController;
    }

    public sealed class DefaultState : BaseState {
      public DefaultState()
        : base(TownCameraController.STATE_DEFAULT) { }

      protected override void DoEnter(IViewState origin) {
        UiController.headUpDisplay.Show(HUDView.MAIN);
      }

      protected override void DoLeave(IViewState target) {
        UiController.headUpDisplay.HideBuildingMenu();
        town.UnselectAllBuildings();
      }
    }

    public sealed class BattleDefenseState : BaseState {
      public BattleDefenseState()
        : base(TownCameraController.STATE_BATTLE_DEFENSE) { }


      /// <summary>
      /// Returns the instance itself as its snapshot. The battle states below do the same.
      /// </summary>
      public override IViewState MakeSnapshot() {
        return this;
      }

      protected override void DoEnter(IViewState origin) {
        PrepareBattle();
        town.cameraController.IgnoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
        town.cameraController.IgnoreLayer(TownCameraController.IGNORE_DURING_VISIT_AND_INTRO_LAYER);
        UiController.headUpDisplay.Show(HUDView.DEFENSE);
        // The defense battle does not enter visit mode, so only the layers are hidden here.
        town.battleController.ShowDefense();
      }

      protected override void DoLeave(IViewState target) {
        UnprepareBattle();
        town.cameraController.UnignoreLayer(TownCameraController.IGNORE_DURING_VISIT_LAYER);
        town.cameraController.UnignoreLayer(TownCameraController.IGNORE_DURING_VISIT_AND_INTRO_LAYER);
      }
    }

    public sealed class BattleStartState : BaseState {
      private readonly BattleTargetModel _target;

      public BattleStartState(BattleTargetModel target)
        : base(TownCameraController.STATE_BATTLE_START) {
        _target = target;
      }

      public override IViewState MakeSnapshot() {
        return this;
      }

      protected override void DoEnter(IViewState origin) {
        // Sets up the battle scene, then shows the target's town without input before the start
        // view receives the target.
        PrepareBattle();
        town.VisitTown(_target.profile as IUserProfileable, false);
        UiController.headUpDisplay.Show(HUDView.START);
        town.battleController.ShowStart().SetData(_target);
      }

      protected override void DoLeave(IViewState target) {
        // Moving straight on to play keeps the battle setup. BattlePlayState then skips
        // PrepareBattle when it comes from here, so the scene is prepared once and restored once.
        if (!(target is BattlePlayState)) {
          UnprepareBattle();
        }
        // Always leaves the visit. BattlePlayState enters a new visit for the defender.
        town.ResetTownVisit();
      }
    }

    public sealed class BattlePlayState : BaseState {
      private readonly GetBattleInfo.Result _result;

      public BattlePlayState(GetBattleInfo.Result result)
        : base(TownCameraController.STATE_BATTLE_START) {
        _result = result;
      }

      public override IViewState MakeSnapshot() {
        return this;
      }

      protected override void DoEnter(IViewState origin) {
        if (!(origin is BattleStartState)) {
          PrepareBattle();
        }
        town.VisitTown(_result.defender as IUserProfileable, false);
        UiController.headUpDisplay.Show(HUDView.PLAY);
        town.battleController.ShowPlay().SetData(_result);
      }

      protected override void DoLeave(IViewState target) {
        UnprepareBattle();
        town.ResetTownVisit();
      }
    }

    public sealed class VisitState : BaseState {
      private readonly IProfile _owner;

      public VisitState(IProfile owner)
        : base(TownCameraController.STATE_DEFAULT) {
        _owner = owner;
      }

      protected override void DoEnter(IViewState origin) {
        Window.HideSilently();
        Fullscreen.Hide();
        // Unlike battles, a plain visit stays interactable, so visit icons can be tapped.
        town.VisitTown(_owner as IUserProfileable, true);
        UiController.headUpDisplay.Show(HUDView.EXIT_TOWN);
      }

      protected override void DoLeave(IViewState target) {
        town.ResetTownVisit();
      }
    }

    public abstract class BaseState : AViewState {
      protected readonly TownController town;

      protected BaseState(CameraState cameraState)
        : base(Controllers.town, cameraState) {
        town = view as TownController;
      }

      protected void PrepareBattle() {
        foreach (var go in town.hideDuringBattle) {
          go.SetActive(false);
        }
        foreach (var go in town.showDuringBattle) {
          go.SetActive(true);
        }
        Window.HideSilently();
        Fullscreen.Hide();
      }

      protected void UnprepareBattle() {
        // Hides the battle views and removes units before restoring the town objects, then shows
        // Feedback.
        town.battleController.HideViews();
        town.battleController.Clear();

        foreach (var go in town.showDuringBattle) {
          go.SetActive(false);
        }
        foreach (var go in town.hideDuringBattle) {
          go.SetActive(true);
        }
        Feedback.Show();
      }
    }
  }
}
