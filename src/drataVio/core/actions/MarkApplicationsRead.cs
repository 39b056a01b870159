using Newtonsoft.Json;

namespace drataVio.core.actions {
    /// <summary>
    /// Marks all group applications as read on the server.
    /// </summary>
    public sealed class MarkApplicationsRead : AbstractAction<DefaultResult> {
        public MarkApplicationsRead() :
            base("markApplicationsRead") {
        }
    }
}
