/*
 * Lists the town's pending jobs with one pooled NextListItem per entry in Models.town.next. The
 * list is rebuilt on every Town.Changed while enabled, and the page closes itself once no entries
 * remain.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NextListPage : Page
    {
        public NextListItem itemPrefab;
        public LayoutGroup itemContainer;

        private GOPool<NextListItem> _nextListItemPool;

        private void Awake()
        {
            _nextListItemPool = GOPool.Create(itemPrefab);
        }

        private void OnEnable()
        {
            Town.Changed += OnTownChanged;
        }

        private void OnDisable()
        {
            Town.Changed -= OnTownChanged;
        }

        private void OnTownChanged()
        {
            Refresh();
        }

        private void Refresh()
        {
            // With no pending entries left, the page closes instead of showing an empty list.
            if (Models.town.next.Count == 0)
            {
                Close();
                return;
            }

            _nextListItemPool.Mark();

            foreach (var next in Models.town.next.Values)
            {
                _nextListItemPool.AddTo(itemContainer).SetData(next);
            }

            _nextListItemPool.Trim();
            
            // Container height is recalculated after the rows are in place, from the same
            // collection the rows came from.
            Utilities.UpdateScrollableHeight(itemContainer, Models.town.next);
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("nextList");
        }
    }
}
