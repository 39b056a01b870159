/*
 * A decoration with a visit icon and a wares icon, of which at most one is shown. MaybeShow stores
 * the viewing user. After Init, the decoration's constants entry is looked up from decorationID
 * whenever the constants change. The Adjust methods pick which icon shows, and clicks open the
 * visit or visitors window.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using static drataVio.models.Wares;
using prefabs;
using UnityEngine;

namespace drataVio.town
{
	public class VisitableDecorationController : DecorationController {

        public DecorationWaresIcon waresIcon;
        public GameObject visitIcon;

        Constants.TownDecoration _townDecoration;
        IUserProfileable _user;

        public void Init()
        {
            // _townDecoration is set only by this handler, so code that uses it needs Init to be
            // called and a constants change raised afterwards.
            ChangeEventSource<Constants>.Changed += OnConstantsChanged;
        }

        void OnDestroy()
        {
            ChangeEventSource<Constants>.Changed -= OnConstantsChanged;
        }

        void OnConstantsChanged()
        {
            _townDecoration =  Models.con.townDecorations[decorationID];
        }

        public override bool MaybeShow(IUserProfileable user)
        {
            _user = user;
            return base.MaybeShow(user);
        }

        public void AdjustVisitIcon(bool interactable)
        {
            if (!visitIcon)
            {
                throw new InvalidOperationException("AdjustVisitIcon() for " + _townDecoration.GetName() + " - visitIcon not set" );
            }

            waresIcon.SetActive(false);
            // Shown only when interactable and the decoration has at least one ware key that the
            // user's townVisits does not yet contain.
            visitIcon.SetActive(interactable && _townDecoration.wares.Any(w => !_user.townVisits.ContainsKey(w.Key)));
        }

        public void AdjustWaresIcon(DecorationWares dw)
        {
            if (!waresIcon)
            {
                throw new InvalidOperationException("AdjustWaresIcon() for " + _townDecoration.GetName() + " - waresIcon not set" );
            }

            visitIcon.SetActive(false);

            // A missing or empty wares record hides the icon.
            if (dw == null || dw.wares <= 0)
            {
                waresIcon.SetActive(false);
            }
            else 
            {
                waresIcon.AdjustRotation(dw);
                waresIcon.AdjustColor(Models.town.wares["money"], Models.town.maxWares["money"]);
                waresIcon.SetActive(true);
                // Resets the scale that a click's disappear animation shrank.
                waresIcon.transform.localScale = Vector3.one;
            }
        }

        public int GetPosition()
        {
            return _townDecoration.position;
        }


        public void OnClickVisit()
        {
            if (_user == null)
            {
                throw new InvalidOperationException("OnClickVisit() for " + _townDecoration.GetName() + " - _user not set" );
            }

            Window.Show<VisitDecorationPage>("visitDecoration", wc => wc.Init(_user, _townDecoration));
        }

        public void OnClickShowVisitors()
        {
            Window.Show<VisitorsPage>("visitors", visitorsPage => visitorsPage.Init(_townDecoration));
        }
	}
}
