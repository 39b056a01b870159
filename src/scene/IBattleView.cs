/*
 * Contract for a view that exposes its ABattleController through GetBattle.
 */
using battle;

namespace scene {
    public interface IBattleView {
        ABattleController GetBattle();
    }
}
