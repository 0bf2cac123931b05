/*
 * Declares Google Play Games app-state contracts. A client loads or writes byte data per slot and
 * reports back through a listener, which also settles a conflict by returning the bytes to keep.
 */
using UnityEngine;

namespace GooglePlayGames.Native
{
	internal interface AppStateClient {

		void LoadState(int slot, GooglePlayGames.BasicApi.OnStateLoadedListener listener);

		void UpdateState(int slot, byte[] data, GooglePlayGames.BasicApi.OnStateLoadedListener listener);
	}
}
namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener {

		void OnStateLoaded(bool success, int slot, byte[] data);

		byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

		void OnStateSaved(bool success, int slot);
	}
}
