namespace prefabs.profile {
/// <summary>
/// Indexes of the parts of an avatar string, drawn back to front, e.g. "0.1.2.3.4.5.0.0.0" has
/// horse 1, avatar 2, clothes 3, head 4 and beard 5, and no badge, frame or stars.
/// </summary>
public enum AvatarItemSlot {
    background = 0,
    horse = 1,
    avatar = 2,
    clothes = 3,
    head = 4,
    beard = 5,
    badge = 6,
    frame = 7,
    stars = 8
}
}
