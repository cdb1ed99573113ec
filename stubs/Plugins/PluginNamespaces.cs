// Stand-in for two plug-ins that the scripts name only in `using` lines (a tweening library and a
// save-game library): nothing of them is called, so their namespaces are declared empty here,
// compiled with src/.
namespace DG.Tweening
{
}

namespace BayatGames.SaveGameFree
{
}
