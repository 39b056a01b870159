/*
 * Detail page for a revenge battle. UpdateData stores the Revenge record and renders the
 * opponent's name, group, logo, available units and wares. While the page is enabled the view is
 * rendered again on each User change. The start button moves the town into a battle-start state
 * aimed at this revenge, and the back button reopens the revenge list window. GetTitle, UpdateView
 * and OnStartBattleClick all read _revenge, which only UpdateData sets.
 */
using Assets.scripts.models;
using scene.audio;
using scene.transitions;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using drataVio.tutorial;
using drataVio.town;
using battle;

namespace prefabs
{
    public class RevengeDetailsPage : Page
    {
        public ResourceEntity money;
        public ResourceEntity cattle;
        public ResourceEntity gold;
        public ResourceEntity fur;
        public ResourceEntity wood;

        public Logo opponentLogo;
        public Text txtOpponentName;
        public Text txtOpponentGroupName;
        public Text txtUnitNum;
        public UnitImage[] unitImages;

        Revenge _revenge;

        void OnEnable()
        {
            // Enabling the page also adds the PvP tutorial step and shows it.
            Feedback.AddTutorialStep( Tutorial.PVPStep() ).Show();
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        void OnUserChanged()
        {
            UpdateView();
        }

        public void UpdateData( Revenge data )
        {
            _revenge = data;

            UpdateView();
        }

        void UpdateView()
        {
            txtOpponentName.text = _revenge.opponent.name;
            // The group label is filled in and shown only when the opponent belongs to a group.
            if ( _revenge.opponent.group != null ) txtOpponentGroupName.text = _revenge.opponent.group.name;
            txtOpponentGroupName.SetActive( _revenge.opponent.group != null );
            var unitNum = UnitImage.SetAvailability( unitImages, _revenge.units );
            // SetAvailability returns the unit count, which is formatted with digit grouping; for
            // example, 1234 becomes "1,234" under an English culture.
            txtUnitNum.text = unitNum.ToString( "N0" );

            // Without wares, the resource entities are not updated and keep their earlier values.
            if ( _revenge.wares != null )
            {
                money.SetValue( _revenge.wares.money );
                cattle.SetValue( _revenge.wares.cattle );
                gold.SetValue( _revenge.wares.gold );
                fur.SetValue( _revenge.wares.fur );
                wood.SetValue( _revenge.wares.wood );
            }

            opponentLogo.SetData( _revenge.opponent, true );
        }

        public void OnStartBattleClick()
        {
            Sound.BUTTON.Play();

            Transitions.FadeAndPanTo( new TownController.BattleStartState( new BattleTargetModel( _revenge ) ), null );
        }

        public override string GetTitle()
        {
            // Battle IDs divisible by 1988, such as 3976, get an alternate title.
            if ( ( _revenge.battleID % 1988 ) == 0 )
            {
                return Models.i18n.Get( "revengeTitleEasteregg" );
            }

            return Models.i18n.Get( "revengeTitle" );
        }

        public void OnBackButtonClick()
        {
            Sound.BUTTON.Play();
            Window.Show( "battleReports.revenges" );
        }
    }
}
