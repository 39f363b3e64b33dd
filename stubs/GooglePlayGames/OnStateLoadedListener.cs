// Stand-in for GooglePlayGames.BasicApi.OnStateLoadedListener of the old Play Games plugin (the AppState cloud slots),
// as CFileControl implements it.
namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
		void OnStateLoaded(bool success, int slot, byte[] data);

		byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

		void OnStateSaved(bool success, int slot);
	}
}
