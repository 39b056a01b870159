/*
 * Fullscreen window subclass with no members; all behaviour comes from FullscreenWindow.
 */
using drataVio;
using drataVio.models;

namespace prefabs {

public class AccountDeleted : FullscreenWindow
{
}
}
