/*
 * Numeric types that cross the native boundary as raw integers, so libVLC sees each member's
 * value, not its name. Members can be renamed or added, but existing numbers must stay as they
 * are. Event identifiers come in two parallel enums. Player state, parse options, parse results
 * and track types each get their own enum.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Backed by uint so every value fits unsigned; the numbers are passed through unchanged and must
/// not be edited.
/// </summary>
internal enum FourccCode : uint
{
    Code0 = 892425810u,
    Code1 = 909203026u,
    Code2 = 875714130u,
    Code3 = 842225234u,
    Code4 = 1094862674u,
    Code5 = 842094169u,
    Code6 = 808596553u,
    Code7 = 842094158u,
    Code8 = 844715353u,
    Code9 = 1498831189u,
    Code10 = 808596554u,
    Code11 = 842150985u,
    Code12 = 1095911234u,
}
/// <summary>
/// Uses the same numbering as EventType but has no members for 1280 or 1281. Casting between the
/// two keeps the number, but those two values land on no named EventKind member.
/// </summary>
internal enum EventKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    MediaParsedChanged = 3,
    Kind4 = 4,
    MediaStateChanged = 5,
    Kind6 = 6,
    MediaPlayerMediaChanged = 256,
    MediaPlayerNothingSpecial = 257,
    MediaPlayerOpening = 258,
    MediaPlayerBuffering = 259,
    MediaPlayerPlaying = 260,
    MediaPlayerPaused = 261,
    MediaPlayerStopped = 262,
    MediaPlayerForward = 263,
    MediaPlayerBackward = 264,
    MediaPlayerEndReached = 265,
    MediaPlayerEncounteredError = 266,
    MediaPlayerTimeChanged = 267,
    MediaPlayerPositionChanged = 268,
    MediaPlayerSeekableChanged = 269,
    MediaPlayerPausableChanged = 270,
    MediaPlayerTitleChanged = 271,
    MediaPlayerSnapshotTaken = 272,
    MediaPlayerLengthChanged = 273,
    MediaPlayerVout = 274,
    MediaPlayerScrambledChanged = 275,
    Kind27 = 276,
    Kind28 = 277,
    Kind29 = 278,
    MediaPlayerCorked = 279,
    MediaPlayerUncorked = 280,
    MediaPlayerMuted = 281,
    MediaPlayerUnmuted = 282,
    MediaPlayerAudioVolume = 283,
    MediaPlayerAudioDevice = 284,
    MediaPlayerChapterChanged = 285,
    Kind37 = 512,
    Kind38 = 513,
    Kind39 = 514,
    Kind40 = 515,
    Kind41 = 516,
    Kind42 = 768,
    Kind43 = 769,
    Kind44 = 770,
    Kind45 = 771,
    Kind46 = 1024,
    Kind47 = 1025,
    Kind48 = 1026,
    Kind49 = 1282,
    Kind50 = 1283,
    Kind51 = 1536,
    Kind52 = 1537,
    Kind53 = 1538,
    Kind54 = 1539,
    Kind55 = 1540,
    Kind56 = 1541,
    Kind57 = 1542,
    Kind58 = 1543,
    Kind59 = 1544,
    Kind60 = 1545,
    Kind61 = 1546,
}
/// <summary>
/// Consecutive values 0 through 25, so each Index{n} member equals n.
/// </summary>
internal enum SlotIndex
{
    Index0 = 0,
    Index1 = 1,
    Index2 = 2,
    Index3 = 3,
    Index4 = 4,
    Index5 = 5,
    Index6 = 6,
    Index7 = 7,
    Index8 = 8,
    Index9 = 9,
    Index10 = 10,
    Index11 = 11,
    Index12 = 12,
    Index13 = 13,
    Index14 = 14,
    Index15 = 15,
    Index16 = 16,
    Index17 = 17,
    Index18 = 18,
    Index19 = 19,
    Index20 = 20,
    Index21 = 21,
    Index22 = 22,
    Index23 = 23,
    Index24 = 24,
    Index25 = 25,
}
/// <summary>
/// Has no member for 0, so default(MediaParsedStatus) matches none of the named results.
/// </summary>
internal enum MediaParsedStatus
{
    Skipped = 1,
    Failed = 2,
    Timeout = 3,
    Done = 4,
}
/// <summary>
/// Bits combine with OR; for example ParseNetwork | FetchLocal is 3, and None (0) requests none of
/// the extra steps.
/// </summary>
[Flags]
internal enum MediaParseFlags
{
    None = 0,
    ParseNetwork = 1,
    FetchLocal = 2,
    FetchNetwork = 4,
    DoInteract = 8,
}
/// <summary>
/// LibvlcMediaPlayerGetState returns this type directly, so its numbers must match the native
/// player states 0 to 7 in order.
/// </summary>
internal enum Phase
{
    NothingSpecial = 0,
    Opening = 1,
    Buffering = 2,
    Playing = 3,
    Paused = 4,
    Stopped = 5,
    Ended = 6,
    Error = 7,
}
/// <summary>
/// The native track type: -1 unknown, 0 audio, 1 video, 2 text.
/// </summary>
internal enum MediaTrackType
{
    Unknown = -1,
    Audio = 0,
    Video = 1,
    Text = 2,
}
/// <summary>
/// Type passed to AttachEvent and DetachEvent; a registration is matched by this number, so
/// detaching must use the same value that was attached.
/// </summary>
internal enum EventType
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6,
    Type7 = 256,
    Type8 = 257,
    Type9 = 258,
    Type10 = 259,
    Type11 = 260,
    Type12 = 261,
    Type13 = 262,
    Type14 = 263,
    Type15 = 264,
    Type16 = 265,
    Type17 = 266,
    Type18 = 267,
    Type19 = 268,
    Type20 = 269,
    Type21 = 270,
    Type22 = 271,
    Type23 = 272,
    Type24 = 273,
    Type25 = 274,
    Type26 = 275,
    Type27 = 276,
    Type28 = 277,
    Type29 = 278,
    Type30 = 279,
    Type31 = 280,
    Type32 = 281,
    Type33 = 282,
    Type34 = 283,
    Type35 = 284,
    Type36 = 285,
    Type37 = 512,
    Type38 = 513,
    Type39 = 514,
    Type40 = 515,
    Type41 = 516,
    Type42 = 768,
    Type43 = 769,
    Type44 = 770,
    Type45 = 771,
    Type46 = 1024,
    Type47 = 1025,
    Type48 = 1026,
    Type49 = 1280,
    Type50 = 1281,
    Type51 = 1282,
    Type52 = 1283,
    Type53 = 1536,
    Type54 = 1537,
    Type55 = 1538,
    Type56 = 1539,
    Type57 = 1540,
    Type58 = 1541,
    Type59 = 1542,
    Type60 = 1543,
    Type61 = 1544,
    Type62 = 1545,
    Type63 = 1546,
}
