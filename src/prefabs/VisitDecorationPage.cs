/*
 * Lists one ware entry for each ware of a town decoration, for a visited user, reusing entries
 * from a pool.
 */
using drataVio.models.types;
using TownDecoration = drataVio.models.Constants.TownDecoration;
using drataVio.models.profiles;
using drataVio.core;

namespace prefabs
{
    public class VisitDecorationPage : Page
    {
        public VisitDecorationWare warePrefab;
        public UnityEngine.GameObject container;

        private IUserProfileable _user;
        private TownDecoration _decoration;
        private GOPool<VisitDecorationWare> _decorationWares;

        public override string GetTitle()
        {
            // Needs Init to have set _decoration first.
            return drataVio.models.Models.i18n.Get("visitorList", new object[] { "name", _decoration.GetName() });
        }

        public void Init(IUserProfileable user, TownDecoration decoration)
        {
            // The pool is created on the first Init only and reused on later calls.
            if (_decorationWares == null)
            {
                _decorationWares = GOPool.Create(warePrefab);
            }
            _user = user;
            _decoration = decoration;
            UnityEngine.RectTransform rt = (UnityEngine.RectTransform)transform;
            // Height is 400 per ware plus 10; for example, three wares give 1210.
            rt.sizeDelta = new UnityEngine.Vector2(rt.sizeDelta.x, _decoration.wares.Count * 400 + 10);
            // Mark comes before and Trim after the AddTo loop, which takes one pooled entry per
            // ware key.
            _decorationWares.Mark();
            foreach (string ware in decoration.wares.Keys)
            {
                _decorationWares.AddTo(container).Init(_user, _decoration, ware);
            }
            _decorationWares.Trim();
        }
    }
}
