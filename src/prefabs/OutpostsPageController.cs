/*
 * Hosts the outposts fullscreen page around one selected type in _currentType. The page redraws
 * the header, nav highlights and sections on each model change while it is enabled, and on nav
 * clicks. A type listed in the trade-ware config shows the transport, sell and buildings sections
 * when its outpost is unlocked, and a locked hint otherwise. Any other type shows the reports
 * list.
 */
using drataVio;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostsPageController : FullscreenWindow
    {
        public Text header;
        public OutpostNavItem[] navItems;
        public GameObject transportAndSell;
        public OutpostSectionTransport transport;
        public OutpostSectionSell sell;
        public OutpostSectionBuildings buildings;
        public OutpostSectionList reports;
        public OutpostSectionHint lockedPane;

        /// <summary>
        /// SetType only stores the new type and does not redraw. The view changes on the next
        /// Refresh.
        /// </summary>
        private string _currentType = "fur";

        private void OnEnable()
        {
            // The listener is added on enable and removed on disable, so refreshes happen only
            // while the page is enabled.
            Models.AddListener(Models.Types.town|Models.Types.map|Models.Types.wares|Models.Types.all,Refresh); 
            //Started a transport, a transport has arrived, unloaded, returned, inventory loaded
            //Sold a product, upgraded an outpost
        }

        private void OnDisable()
        {
            Models.RemoveListener(Refresh);
        }

        private void Awake() {
            // Nav items are initialized with whatever _currentType holds at Awake, which is "fur"
            // unless it was already changed.
            foreach(OutpostNavItem item in navItems) {
                item.Init(_currentType);
            }
        }

        public void SetType(string type)
        {
            _currentType = type;
        }

        private void Refresh()
        {
            PrepareHeader();
            PrepareNavigation();
            if(Models.con.tradeWares.ContainsKey(_currentType)) {
                PrepareSections();
            }
            else {
                PrepareReports();
            }   
        }

        private void PrepareSections()
        {
            // The combined pane is switched on first and switched off again below if the outpost
            // is still locked.
            transportAndSell.SetActive(true);
            reports.Disable();
            if(Models.map.IsOutpostUnlocked(_currentType)) {
                transport.Prepare(_currentType);
                sell.Prepare(_currentType);
                buildings.Prepare(_currentType);
                lockedPane.Disable();
            }
            else {
                transportAndSell.SetActive(false);
                buildings.Disable();
                lockedPane.Prepare(_currentType);
            }
        }

        private void PrepareReports()
        {
            transportAndSell.SetActive(false);
            buildings.Disable();
            lockedPane.Disable();
            reports.Prepare(_currentType);
        }

        private void PrepareOutpostHeader()
        {
            string ware = Models.i18n.Get("outpost.title."+_currentType).Bold().Size(50);

            // If no transport exists yet for this type, the header names the region returned by
            // GetNextOutpostID.
            int outpostID = Models.map.transports.ContainsKey(_currentType)?Models.map.transports[_currentType].outpostID:Models.map.GetNextOutpostID();
            string origin = Models.i18n.Get("map.region."+outpostID).Color("#01ADEF").Bold();

            header.text = Models.i18n.Get("outpost.title","ware",ware,"origin",origin).Size(40);
        }

        private void PrepareReportsHeader()
        {
            header.text = Models.i18n.Get("outpost.title.reports");
        }

        private void PrepareHeader()
        {
            // Only the literal "reports" gets its own header. Every other type, including one
            // missing from tradeWares, uses the outpost header.
            if(_currentType == "reports") {
                PrepareReportsHeader();
            }
            else {
                PrepareOutpostHeader();
            }
        }

        private void PrepareNavigation()
        {
            foreach(OutpostNavItem item in navItems) {
                // An item is highlighted when its GameObject tag equals the current type, so the
                // tags must match the type strings.
                item.SetState(item.CompareTag(_currentType));
            }
        }

        public void OnNavItemClick(string type)
        {
            Sound.BUTTON.Play();
            _currentType = type;
            Refresh();
        }
    }
}
