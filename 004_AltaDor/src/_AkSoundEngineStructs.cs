/*
 * Wwise sound engine enumerations for grouping, memory pools, outputs, fade curves, event actions,
 * banks, buses, channel configuration, metering, node types, panning and positioning. Several of
 * them hold single-bit values meant to be combined or masked, while others are plain sequential
 * choices.
 */
using UnityEngine;
using System;


/// \enum AkGroupType
/// \brief Wwise Type of Grouping
public enum AkGroupType {
	AkGroupType_Switch = 0, ///< Switches
	AkGroupType_State = 1   ///< States
};

public enum AkMemPoolAttributes
{
	AkNoAlloc			= 0,		///< Allocate strictly from main heap.
	AkMalloc			= (1 << 0), ///< Malloc.
	/// <summary>
	/// Masking with this isolates bit 0. For example, 9 &amp; AkAllocMask gives 1, meaning Malloc
	/// is set.
	/// </summary>
	AkAllocMask			= AkMalloc, ///< Used to extract Malloc/fixed block size/lower engine from extended OS special flags.
	AkFixedSizeBlocksMode = (1 << 3),	///< Fixed size block pool.
	/// <summary>
	/// Masking with this isolates bit 3. For example, 9 &amp; AkBlockMgmtMask gives 8, meaning
	/// fixed-size block mode is set.
	/// </summary>
	AkBlockMgmtMask		= AkFixedSizeBlocksMode, ///< Used to extract Malloc/fixed block size/lower engine from extended OS special flags.
}

/// \enum AkAudioOutputType
/// \brief Output types supported by the Wwise Sound Engine.
public enum AkAudioOutputType
{
	AkOutput_Dummy 	        = 0x4,	///< No playback. Used for disk profiling or logging.
	AkOutput_MergeToMain 	= 0x8,	///< Don't create a new output, route to main
	AkOutput_Main 		    = 0x10,	///< Main audio output
	/// <summary>
	/// Equal to 32, the next bit after AkOutput_Main.
	/// </summary>
	AkOutput_NumOutputs 	= 0x20,	///< Needed by subclasses
};

/// <summary>
/// Sets curve interpolation mode for fades.
/// </summary>
public enum AkCurveInterpolation
{
	AkCurveInterpolation_Log3		= 0,	///< Logarithmic (~ -60 dB @ -100% (pos), -30 dB @ -50%, and 0 dB @ 0%) (positive slope)
	AkCurveInterpolation_Sine		= 1,	///< Sine (positive slope)	(NOT SUPPORTED for Volume Offset. Sine will revert to SineRecip)
	AkCurveInterpolation_Log1		= 2,	///< Logarithmic (~ -20 dB @ -100% (pos, 30 dB @ -50%, and 0 dB @ 0%) (positive slope)
	AkCurveInterpolation_InvSCurve	= 3,	///< "Inverted" S Curve (NOT SUPPORTED. Will revert to SCurve)
	AkCurveInterpolation_Linear		= 4,	///< Linear (0 dB @ 100%, -100 dB @ 0%) (positive slope)
	AkCurveInterpolation_SCurve		= 5,	///< "S" Curve (0 dB until 75% then up to to 0db @ 100%) (positive slope)
	AkCurveInterpolation_Exp1		= 6,	///< Reverse logarithmic (~ -20 dB @ 20% (pos), 30 dB @ 50%, and 0 dB @ 100%) (negative slope)
	AkCurveInterpolation_SineRecip	= 7,	///< Reverse sine	(positive slope) (this is same as Sine for VolumeOffset curves)
	AkCurveInterpolation_Exp3		= 8,
	/// <summary>
	/// Aliases Exp3 (8), so Constant (9) falls above the fade range. A check of value &lt;=
	/// LastFadeCurve therefore excludes Constant.
	/// </summary>
	AkCurveInterpolation_LastFadeCurve = AkCurveInterpolation_Exp3,
	AkCurveInterpolation_Constant	= 9,		///< Constant (following segment's start value immediately until next segment's end value)
}

public enum AkActionOnEventType
{
	AkActionOnEventType_Stop = 0,
	AkActionOnEventType_Pause = 1,
	AkActionOnEventType_Resume = 2,
	AkActionOnEventType_Break = 3,
	AkActionOnEventType_ReleaseEnvelope = 4,
}

public enum AkBankContent
{
	AkBankContent_StructureOnly = 0,
	AkBankContent_All = 1,
}

public enum AkBusType
{
	AkBusType_Master = 1,
	AkBusType_Primary = 2,
}

public enum AkChannelConfigType
{
	AK_ChannelConfigType_Anonymous = 0,
	AK_ChannelConfigType_Standard = 1,
	AK_ChannelConfigType_Ambisonic = 2,
}

public enum AkChannelOrdering
{
	ChannelOrdering_Standard = 0,
	ChannelOrdering_RunTime = 1,
}

/// <summary>
/// The values are single bits meant to be combined, and bit 8 is skipped. For example, Peak | RMS
/// gives 5. Without the Flags attribute, a combined value prints as a number.
/// </summary>
public enum AkMeteringFlags
{
	AK_NoMetering = 0,
	AK_EnableBusMeter_Peak = 1,
	AK_EnableBusMeter_TruePeak = 2,
	AK_EnableBusMeter_RMS = 4,
	AK_EnableBusMeter_KPower = 16,
}

public enum AkNodeType
{
	AkNodeType_Default = 0,
	AkNodeType_Bus = 1,
}

public enum AkPannerType
{
	Ak2D = 0,
	Ak3D = 1,
}

public enum AkPanningRule
{
	AkPanningRule_Speakers = 0,
	AkPanningRule_Headphones = 1,
}

public enum AkPositionSourceType
{
	AkUserDef = 0,
	AkGameDef = 1,
}
