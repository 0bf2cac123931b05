/*
 * Wwise audio API choices, extra callback flag values, and an event callback message.
 */
using UnityEngine;

public enum AkAudioAPI
{
	AkAPI_Default = 1,
	AkAPI_Dummy = 4
};

public enum AkUnsupportedCallbackType
{
	AK_SpeakerVolumeMatrix = 0x10,
	/// <summary>
	/// Covers bits 8 to 14 in one mask.
	/// </summary>
	AK_MusicSyncAll = 0x7F00,
	AK_CallbackBits = 0xFFFFF,
	AK_EnableGetSourcePlayPosition = 0x100000,
	AK_EnableGetMusicPlayPosition = 0x200000,
	AK_EnableGetSourceStreamBuffering = 0x400000,
	AK_Monitoring = 0x20000000,
	AK_Bank = 0x40000000,
	AK_AudioInterruption = 0x22000000
}

public struct AkEventCallbackMsg
{
	public AkCallbackType type;
	public GameObject sender;
	/// <summary>
	/// The info field is untyped, so receivers must cast it according to type.
	/// </summary>
	public object info;
}
