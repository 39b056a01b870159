/*
 * Sells the trade ware named by wareType through a button-bound sellTradeWare action.
 */
using Newtonsoft.Json;

namespace drataVio.core.actions {
    public sealed class SellTradeWare : AbstractUserAction<DefaultResult> {
        public SellTradeWare(ActionButton button, string wareType) :
            base("sellTradeWare", button) {

            AddField("wareType", wareType);
        }
    }
}
