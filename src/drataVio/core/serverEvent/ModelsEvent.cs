/*
 * Applies a batch of model values and then announces the changes, in two passes over the same nine
 * types. Unlike the other events it has no On event of its own; it drives each type's
 * ChangeEventSource and finally Models.
 */
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.core.serverEvent
{
    public class ModelsEvent : IServerEvent
    {
        public Localization i18n;
        public Constants con;
        public All all;
        public User user;
        public Town town;
        public Map map;
        public Group group;
        public Wares wares;
        public Payment payment;

        public void Fire()
        {
            // it is okay to update some models
            // and maybe not some other ones
            // if this whole action fails, it will
            // kick the client to the error state
            ChangeEventSource<Localization>.MaybeUpdate(i18n);
            ChangeEventSource<Constants>.MaybeUpdate(con);
            ChangeEventSource<All>.MaybeUpdate(all);
            ChangeEventSource<User>.MaybeUpdate(user);
            ChangeEventSource<Town>.MaybeUpdate(town);
            ChangeEventSource<Map>.MaybeUpdate(map);
            ChangeEventSource<Group>.MaybeUpdate(group);
            ChangeEventSource<Wares>.MaybeUpdate(wares);
            ChangeEventSource<Payment>.MaybeUpdate(payment);

            // Every MaybeUpdate call above runs before the first FireIfUpdated, so this method
            // starts no notification while its batch is still being handed over.
            var fires = ChangeEventSource<Localization>.FireIfUpdated();
            // On bool operands |= does not short-circuit, so each FireIfUpdated still runs after
            // fires is already true; || would skip the remaining sources.
            fires |= ChangeEventSource<Constants>.FireIfUpdated();
            fires |= ChangeEventSource<All>.FireIfUpdated();
            fires |= ChangeEventSource<User>.FireIfUpdated();
            fires |= ChangeEventSource<Town>.FireIfUpdated();
            fires |= ChangeEventSource<Map>.FireIfUpdated();
            fires |= ChangeEventSource<Group>.FireIfUpdated();
            fires |= ChangeEventSource<Wares>.FireIfUpdated();
            fires |= ChangeEventSource<Payment>.FireIfUpdated();

            // fires is true when at least one of the nine sources reported an update.
            Models.MaybeFire(fires);
        }
    }
}
