/*
 * Drives the world-map view: it colors regions by the user's progress, moves transport icons along
 * their tween paths and turns screen taps into navigation. Model change events for user, map and
 * group, subscribed in OnEnable, feed UpdateRegions, AdjustOutpostIcons and sector recoloring.
 * Update moves the region marker and, about once a second, the transports. Nested view states,
 * entered through Transitions.PanReplace, call the private show and hide helpers, so
 * _iterationRegionShown and _groupWarRegionShown track which sector overlay is up.
 * _iterationRegion, set by UpdateRegions, is the region that every iteration-related method reads.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using scene;
using scene.transitions;
using scene.ui;
using prefabs;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;
using UnityEngine.UI;
using UnityEngine;

namespace drataVio.map
{
    public class MapController : AView
    {
        public HappeningRegionController happeningRegion;
        public GroupWarRegionController groupWarRegion;
        public ChallengeRegionController challengeRegion;
        public UserRegionController userRegion;

        public MapCameraController camera;
        public RegionDetails regionMarker;
        public SectorDetails sectorDetails;
        public RegionController[] regions;

        public GameObject transportContainer;
        public TransportIcon[] transportIcons;
        public vTween[] transportPaths;
        public GameObject[] transportPathDisplay;

        private Dictionary<string, TransportIcon> _transportIcons;
        private Dictionary<int, vTween> _transportPaths;
        private Dictionary<int, GameObject> _transportPathDisplays;
        private Dictionary<int, OutpostIcon> _outpostIcons;

        private RegionController _iterationRegion;
        private bool _iterationRegionShown;
        private bool _groupWarRegionShown;
        private float _lastTransportUpdate;

		/// <summary>
		/// Debug hook: the slider value is truncated to an int iteration, then the user change
		/// event is raised so OnUserChanged can repaint the regions.
		/// </summary>
		public void DBG_SetUserIteration(Slider slider) {
			Models.user.iteration = (int)slider.value;
			ChangeEventSource<User>.MaybeFire();
		}

        protected override void DoInit()
        {
            // Lookups are keyed by GameObject names: transport icons by ware type, paths and path
            // displays by outpost ID. Path names must parse as integers and all names must be
            // unique, or int.Parse or ToDictionary throws.
            _transportIcons = transportIcons.ToDictionary(v => v.name);
            _transportPaths = transportPaths.ToDictionary(v => int.Parse(v.name));
            _transportPathDisplays = transportPathDisplay.ToDictionary(v => int.Parse(v.name));
            // Only outpost regions contribute icons, keyed by regionID, which AdjustOutpostIcons
            // matches against outpost sector IDs.
            _outpostIcons = regions.OfType<OutpostRegionController>().ToDictionary(v => v.regionID, v => v.outpostIcon);
            camera.SetState(MapCameraController.STATE_DEFAULT);
        }

        private void OnEnable()
        {
            // Subscriptions exist only while the view is enabled, and OnDisable removes the same
            // set, so no handler outlives the view.
            ChangeEventSource<Group>.Changed += OnGroupChanged;
            ChangeEventSource<Map>.Changed += OnMapChanged;
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
            ChangeEventSource<Map>.Changed -= OnMapChanged;
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged()
        {
            UpdateRegions();
        }

        private void OnMapChanged()
        {
            // Outpost icons are refreshed on every map change, but sector colors only while the
            // current region's sectors are on screen.
            AdjustOutpostIcons();
            if (_iterationRegionShown)
                _iterationRegion.UpdateSectors();
        }

        private void OnGroupChanged()
        {
            // if user has not joined the group war anymore, but is still in groupWarRegion, leave it
            if (!Models.user.hasGroup || Models.group.groupWar == null) {
                HideGroupWarRegionDetails();
                return;
            }

            // Otherwise the group-war sectors are recolored only when they are already shown.
            if (_groupWarRegionShown)
                groupWarRegion.UpdateSectors();
        }

        private void AdjustOutpostIcons()
        {
            foreach (var iconTuple in _outpostIcons)
            {
                // When no sector matches, the result is null, which makes the icon hide itself.
                var sector = Models.map.outpostSectors.FirstOrDefault(x => x.GetOutpostID() == iconTuple.Key);
                iconTuple.Value.Init(sector);
            }
        }

        private void PlaceTransports()
        {
            foreach (var transport in Models.map.transports.Values)
            {
                // Every transport's outpostID and wareType must name an entry built in DoInit, or
                // the dictionary lookup throws.
                var path = _transportPaths[transport.outpostID];
                var pathDisplay = _transportPathDisplays[transport.outpostID];
                pathDisplay.SetActive(transport.IsMoving() || transport.IsBlocked());
                var icon = _transportIcons[transport.wareType];
                if (transport.IsBlocked())
                {
                    icon.SetBlocked();
                }
                else if (transport.IsReturn())
                {
                    icon.SetReturning();
                }
                else
                {
                    icon.SetTransporting();
                }

                // Without an end time, the icon shows only while unloading, parked at the path's
                // end (t = 1).
                if (!transport.dtEnd.HasValue)
                {
                    icon.SetActive(transport.IsUnloading());
                    if (transport.IsUnloading())
                    {
                        path.PutOnPath(icon.gameObject, 1.0f);
                    }
                    continue;
                }
                
                float t;
                // For a blocked transport, t is the share of the trip done when it stopped:
                // blocked 40 s into a 100 s trip gives 0.4. Otherwise t is the share still
                // remaining: 30 s left of 100 s gives 0.3.
                if (transport.dtBlocked.HasValue)
                {
                    var blockedTime = transport.dtBlocked.Value - transport.dtStart.Value;
                    var totalTime = transport.dtEnd.Value - transport.dtStart.Value;
                    t = (float)(blockedTime.TotalSeconds / totalTime.TotalSeconds);
                }
                else
                {
                    var remainingTime = transport.dtEnd.Value - App.ServerNow;
                    var totalTime = transport.dtEnd.Value - transport.dtStart.Value;
                    t = (float)(remainingTime.TotalSeconds / totalTime.TotalSeconds);
                }
                
                // A t outside the open range 0 to 1 hides the icon and skips placement, for
                // example an unblocked trip whose end time has passed.
                icon.SetActive(t > 0 && t < 1);
                if (t <= 0 || t >= 1) continue;
                // transports that are going to destination or 
                // transports that are returning but are blocked 
                // must run backwards
                // _transportPaths vTweens are configured for transports returning
                if ((!transport.IsReturn() && !transport.dtBlocked.HasValue) ||
                    (transport.IsReturn() && transport.dtBlocked.HasValue))
                {
                    // Continuing the examples, the outbound 0.3 becomes 0.7 and a returning
                    // transport blocked at 0.4 becomes 0.6. A blocked outbound transport and an
                    // unblocked returning one keep their t.
                    t = 1.0f - t;
                }
                path.PutOnPath(icon.gameObject, t);
            }
        }

        private void Update()
        {
            // While the sector overlay is hidden, the marker follows the current region's mesh
            // center, projected into screen space each frame.
            if (!_iterationRegionShown && _iterationRegion)
            {
                regionMarker.transform.position = Camera.main.WorldToScreenPoint(_iterationRegion.region.mesh.bounds.center);
            }
            // Transports are repositioned about once per second rather than every frame.
            // _lastTransportUpdate starts at zero, so the first pass waits until more than one
            // second of game time has passed.
            if (Time.time - _lastTransportUpdate > 1.0f)
            {
                PlaceTransports();
                _lastTransportUpdate = Time.time;
            }
        }

        private void UpdateRegions()
        {
            // -1 stands for no current region. An unchanged iteration returns early and keeps the
            // existing _iterationRegion and colors.
            var oldIteration = _iterationRegion ? _iterationRegion.regionID : -1;
            var newIteration = Models.user.iteration;
            if (oldIteration == newIteration)
                return;
            // Cleared first, so it stays null when no region's ID equals the iteration, and in
            // that case the marker text is not set.
            _iterationRegion = null;
            foreach (var region in regions)
            {
                var outpostRegion = region as OutpostRegionController;
                // Unlocked outposts are tested first, so they get the outpost color rather than
                // plain conquered. At iteration 5: outpost 3 is CONQUERED_OUTPOST, region 3 is
                // CONQUERED, region 5 is CURRENT, outpost 7 is OUTPOST and region 7 is DEFAULT.
                if (outpostRegion != null && outpostRegion.isUnlockedOutpost)
                {
                    region.SetDisplayMode(RegionDisplayMode.CONQUERED_OUTPOST);
                }
                else
                if (region.regionID < newIteration)
                {
                    region.SetDisplayMode(RegionDisplayMode.CONQUERED);
                }
                else if (region.regionID == newIteration)
                {
                    region.SetDisplayMode(RegionDisplayMode.CURRENT);
                    regionMarker.SetRegion(Models.map.GetRegionName(region.regionID));
                    _iterationRegion = region;
                }
                else if (outpostRegion != null)
                {
                    region.SetDisplayMode(RegionDisplayMode.OUTPOST);
                }
                else
                {
                    region.SetDisplayMode(RegionDisplayMode.DEFAULT);
                }
            }
            // Reached only when the iteration changed; GameController receives a fresh
            // DefaultState along with the IterationState and DefaultState types.
            GameController.instance.UpdateView(new DefaultState(), typeof(IterationState), typeof(DefaultState));
        }

        public void ProcessTouch(Vector2 pos)
        {
            var ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;
            // Taps that hit no collider within 200 units are ignored.
            if (!Physics.Raycast(ray, out hit, 200))
                return;

            // The tag of the hit object picks the action, and unknown tags do nothing.
            var tag = hit.transform.tag;
            switch (tag)
            {
                case "transportIcon":
                    hit.transform.GetComponent<TransportIcon>().OnClick();
                    break;
                case "happeningRegion":
                    happeningRegion.HandleClick();
                    break;
                case "challengeRegion":
                    // The challenge region reacts only once the user's iteration is past the
                    // number of iterations per map.
                    if (Models.user.iteration > Map.ITERATIONS_PER_MAP)
                        challengeRegion.HandleClick();
                    break;
                case "groupWarRegion":
                    // The tutorial steps are queued on every tap here, even when the user has no
                    // group and nothing else happens.
                    Feedback.AddTutorialStep(Tutorial.GroupWarSectorSoloStep())
                        .AddTutorialStep(Tutorial.GroupWarSectorGroupedStep())
                        .Show();
                    if (Models.user.hasGroup)
                    {
                        // Members whose group is in a war pan to the group-war view, and members
                        // without one are offered registration.
                        if (Models.group.groupWar != null)
                            Transitions.PanReplace(new GroupWarState());
                        else
                            Window.Show("groupWarRegistration");
                    }
                    break;
                case "userRegion":
                    GameController.instance.ToggleMap();
                    break;
                case "groupWarSector":
                    ShowGroupWarSectorDetails(hit);
                    break;
                case "region":
                    // The RegionController is read from the hit object's parent, not from the hit
                    // object itself.
                    var region = hit.transform.parent.GetComponent<RegionController>();
                    var outpostRegion = region as OutpostRegionController;
                    // The truth test on _iterationRegion keeps a null region from matching an
                    // unset current region. The checks run in this order: current region, unlocked
                    // outpost, locked outpost, anything else.
                    if (region == _iterationRegion && _iterationRegion)
                    {
                        Transitions.PanReplace(new IterationState(region));
                    }
                    else if (outpostRegion != null && outpostRegion.isUnlockedOutpost)
                    {
                        // An unlocked outpost with an outpost sector opens its details; otherwise
                        // the outposts page opens, filtered to the region's ware type.
                        var outpostDetails = Models.map.outpostSectors.Any(x => x.GetOutpostID() == region.regionID);
                        if (outpostDetails)
                        {
                            Window.Show<OutpostDetailsPage>("outpostDetails", page => page.SetData(Models.map.outpostSectors.First(x => x.GetOutpostID() == region.regionID)));
                        }
                        else
                        {
                            Fullscreen.Show<OutpostsPageController>("outpost", p => p.SetType(outpostRegion.getOutpostType()));
                        }
                    }
                    else if (region is OutpostRegionController)
                    {
                        // Locked outposts, like every other region, send the map back to its
                        // default view, and locked outposts also show an explanatory dialog.
                        Transitions.PanReplace(new DefaultState());
                        Dialog.Ok(Models.i18n.Get("map.outpost.title"), Models.i18n.Get("map.outpost.text"));
                    }
                    else
                    {
                        Transitions.PanReplace(new DefaultState());
                    }
                    break;
                case "sector":
                    ShowSectorDetails(hit);
                    break;
            }
        }

        private void ShowGroupWarSectorDetails(RaycastHit hit)
        {
            // -1 means the transform is not a group-war sector, so the tap is dropped.
            var sectorIndex = groupWarRegion.GetSectorIndex(hit.transform);
            if (sectorIndex != -1)
                ShowGroupWarSectorDetails(sectorIndex);
        }

        private void ShowGroupWarSectorDetails(int sectorIndex)
        {
            // Membership and an active war are checked again here, and without both the
            // registration window opens instead.
            if (!Models.user.hasGroup || Models.group.groupWar == null)
            {
                Window.Show("groupWarRegistration");
                return;
            }
            var sector = Models.group.groupWar.sectors[sectorIndex];
            var battle = sector.GetActiveBattle();
            // With a battle running, only an owner that is the current user enters the battle;
            // anyone else gets an under-attack dialog.
            if (battle != null)
            {
                if (sector.owner is UserProfile && (sector.owner as UserProfile).IsMyUser())
                    Controllers.battle.ShowBattlePlay(battle.battleID);
                else
                    Dialog.Ok(Models.i18n.Get("groupWar.sectors.ongoingBattle.title"), Models.i18n.Get("groupWarSectorIsUnderAttack"));
            }
            else
            {
                Window.Show<GroupWarSectorDetailsPage>("groupWarSectorDetails", p => p.SetData(sectorIndex));
            }
        }

        private void ShowSectorDetails(RaycastHit hit)
        {
            // Reads sectors from _iterationRegion, so a current region must exist. Those sectors
            // are only visible while the iteration overlay is shown.
            var sectorIndex = _iterationRegion.GetSectorIndex(hit.transform);
            if (sectorIndex != -1)
                ShowSectorDetails(sectorIndex);
        }

        public void ShowSectorDetails(int sectorIndex)
        {
            // sectorIndex indexes Models.map.sectors in the same order
            // RegionController.UpdateSectors uses for the sector views.
            var targetSector = Models.map.sectors[sectorIndex];
            // Liberated sectors ignore taps; an active battle opens its play screen, and anything
            // else opens the details window.
            if (targetSector.isLiberated)
                return;
            if (targetSector.IsBattleActive())
            {
                Controllers.battle.ShowBattlePlay(targetSector.GetActiveBattle().battleID);
            }
            else
            {
                Window.Show<SectorDetailsPage>("sectorDetails", page => page.SetData(sectorIndex));
            }
        }

        private void ShowGroupWarRegionDetails()
        {
            groupWarRegion.ShowSectors();
            _groupWarRegionShown = true;
        }

        private void HideGroupWarRegionDetails()
        {
            groupWarRegion.HideSectors();
            _groupWarRegionShown = false;
        }

        public void ShowIterationRegionDetails()
        {
            if (!_iterationRegion)
                return;
            _iterationRegion.ShowSectors();
            // Loot comes from townMapLoot indexed by the user's iteration, the value UpdateRegions
            // matched against _iterationRegion's ID.
            var loot = Models.con.townMapLoot[Models.user.iteration];
            var regionID = _iterationRegion.regionID;
            sectorDetails.SetRegion(Models.map.GetRegionName(regionID), loot);
            sectorDetails.SetActive(true);
            // Set last. While it is true, Update stops moving the region marker and map changes
            // recolor the sectors.
            _iterationRegionShown = true;
        }

        public void HideIterationRegionDetails()
        {
            if (!_iterationRegion)
            {
                Debug.LogError("Hide() _iterationRegion not set - iteration = " + Models.user.iteration);
                return;
            }
            HideRegionDetails(_iterationRegion);
        }

        private void HideRegionDetails(RegionController region)
        {
            // Shared with IterationState.DoLeave, which passes its own stored region instead of
            // the current _iterationRegion.
            region.HideSectors();
            sectorDetails.SetActive(false);
            _iterationRegionShown = false;
        }

        private void ShowRegionMarker()
        {
            // The marker stays hidden when no region matches the current iteration.
            if (_iterationRegion)
                regionMarker.SetActive(true);
        }

        private void HideRegionMarker()
        {
            regionMarker.SetActive(false);
        }

        private void ShowTransports()
        {
            transportContainer.SetActive(true);
        }

        private void HideTransports()
        {
            transportContainer.SetActive(false);
        }

        public override ACameraController GetCamera()
        {
            return camera;
        }

        public abstract class BaseState : AViewState
        {
            /// <summary>
            /// The MapController behind Controllers.map, cast once so the nested states can call
            /// its private helpers.
            /// </summary>
            protected readonly MapController map;

            protected BaseState(CameraState cameraState) : base(Controllers.map, cameraState)
            {
                map = view as MapController;
            }
        }

        public sealed class DefaultState : BaseState
        {
            public DefaultState() : base(MapCameraController.STATE_DEFAULT)
            {
            }

            protected override void DoEnter(IViewState origin)
            {
                // The default view shows the marker and transports, and leaving it hides both, so
                // other states never show them.
                map.ShowRegionMarker();
                map.ShowTransports();
                UiController.headUpDisplay.Show(HUDView.MAIN | HUDView.MAP);
            }

            protected override void DoLeave(IViewState target)
            {
                map.HideRegionMarker();
                map.HideTransports();
            }
        }

        public sealed class IterationState : BaseState
        {
            private readonly RegionController _region;
            
            public IterationState(RegionController region) : base(region.GetCenter())
            {
                if (region == null)
                    throw new ArgumentNullException("region");
                _region = region;
            }

            protected override void DoEnter(IViewState origin)
            {
                // additional check. On rare ocasions, when dragging across scenes, 
                // outpost icon region remains visible on local view
                if (_region != map._iterationRegion)
                    return;
                map.ShowIterationRegionDetails();
                UiController.headUpDisplay.Show(HUDView.MAIN | HUDView.MAP);
            }

            protected override void DoLeave(IViewState target)
            {
                // Hides the stored region even if DoEnter returned early, restoring its outline.
                map.HideRegionDetails(_region);
            }
        }

        public sealed class GroupWarState : BaseState
        {
            public GroupWarState() : base(MapCameraController.STATE_GROUPWAR)
            {
            }

            protected override void DoEnter(IViewState origin)
            {
                // Shows the group-war sectors and sets _groupWarRegionShown, which lets group
                // changes recolor them.
                map.ShowGroupWarRegionDetails();
                UiController.headUpDisplay.Show(HUDView.MAIN | HUDView.MAP);
            }

            protected override void DoLeave(IViewState target)
            {
                map.HideGroupWarRegionDetails();
            }
        }

        public sealed class IntroMapState : BaseState
        {
            /// <summary>
            /// Only sets a camera state; entering and leaving change nothing on the map.
            /// </summary>
            public IntroMapState(CameraState state) : base(state)
            {
            }

            protected override void DoEnter(IViewState origin)
            {
            }

            protected override void DoLeave(IViewState target)
            {
            }
        }
    }
}
