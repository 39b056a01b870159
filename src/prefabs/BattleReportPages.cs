/*
 * Declares a page collection type for battle reports with no members of its own.
 */
namespace prefabs {

public class BattleReportPages : PageCollection
{
}
}
