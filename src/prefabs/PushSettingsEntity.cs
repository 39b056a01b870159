/*
 * A settings toggle row whose Refresh simply defers to SettingsEntity.
 */
using drataVio.models;
using drataVio.models.types;

namespace prefabs
{
    public class PushSettingsEntity : SettingsEntity
    {
        protected override void Refresh()
        {
            base.Refresh();
        }
    }
}
