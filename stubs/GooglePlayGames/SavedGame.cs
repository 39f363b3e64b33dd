// Stand-in for the namespace GooglePlayGames.BasicApi.SavedGame, which CMainUI imports and uses nothing from.
// A namespace reaches another assembly only through a type in it, hence the one empty internal class.
namespace GooglePlayGames.BasicApi.SavedGame
{
	internal static class CNamespace
	{
	}
}
