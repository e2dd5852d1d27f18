/*
 * Supplies sound data for each Sound value, either as raw bytes or as a path to a file on disk.
 * Each Sound maps to a SoundSequence of asset file names, and each request asks that sequence for
 * its next name, so sounds with several files rotate between them. GetSoundBytes reads the named
 * asset and keeps its bytes, while GetSoundPath reuses those bytes, writes them to a temp file
 * named after their content hash and keeps that path, so both caches are keyed by file name rather
 * than by Sound.
 */
using Avalonia.Platform;
using Belrirel.Ui.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
namespace Belrirel.AvaloniaControls.SoundPlayer;
public class SoundCache : ISoundCache
{

    /// <summary>
    /// Keyed by asset file name and filled on first read, so repeated requests for the same file
    /// skip the asset loader.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte[]> _cache;
    private readonly ConcurrentDictionary<string, string> _filePathCache;
    /// <summary>
    /// A Sound with no entry here makes the indexer in GetSoundBytes and GetSoundPath throw
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<Sound, SoundSequence> _soundData;
    private readonly string _path;

    public SoundCache()
    {
        _cache = new ConcurrentDictionary<string, byte[]>();
        _filePathCache = new ConcurrentDictionary<string, string>()
        {

        };
        _soundData = new Dictionary<Sound, SoundSequence>
        {
            { Sound.Check, new SoundSequence{ SoundFiles = ["check.mp3"]} },
            { Sound.Blind, new SoundSequence{ SoundFiles = ["blind.mp3"]} },
            { Sound.Chips, new SoundSequence{ SoundFiles = ["chips.mp3"]} },
            { Sound.Dice, new SoundSequence { SoundFiles = ["dice.mp3"]} },
            { Sound.BoardCard, new SoundSequence { SoundFiles = ["board-card.mp3"]} },
            { Sound.Fold, new SoundSequence{ SoundFiles = ["fold0.mp3", "fold1.mp3","fold2.mp3" ]} },
            { Sound.PlayerCard, new SoundSequence { SoundFiles=["player-card.mp3"] } },
            { Sound.LightsOn, new SoundSequence { SoundFiles=["lights-on.mp3"] } },
            { Sound.LightsOff, new SoundSequence { SoundFiles=["lights-off.mp3"] } },
        };
        // File names are appended to this string directly, so it must end with a slash.
        _path = "avares://Belrirel.Ui.Shared/Assets/Audio/";
    }

    public byte[] GetSoundBytes(Sound sound)
    {
        return GetFileBytes(_soundData[sound].GetNextFile());
    }

    private byte[] GetFileBytes(string fileName)
    {
        if(!_cache.TryGetValue(fileName, out byte[]? value))
        {
            using var stream = AssetLoader.Open(new Uri(_path + fileName));
            using var memSream = new MemoryStream();
            stream.CopyTo(memSream);
            value = memSream.ToArray();
            _cache[fileName] = value;
        }

        return value;
    }
    public string GetSoundPath(Sound sound)
    {
        string fileName = _soundData[sound].GetNextFile();
        // The sequence has already advanced, so each file of a multi-file sound gets its own
        // cached path.
        if(!_filePathCache.TryGetValue(fileName, out string? value))
        {
            // Deterministic generation
            var bytes = GetFileBytes(fileName);
            value = EnsureTempFile(fileName, bytes);
            _filePathCache[fileName] = value;
        }
        return value;
    }

    private string EnsureTempFile(string fileName, byte[] data)
    {
        // Hash content
        var hash = ComputeHash(data);
        var tempDir = Path.Combine(Path.GetTempPath(), "BelrirelSounds");
        Directory.CreateDirectory(tempDir);
        
        var extension = Path.GetExtension(fileName);
        // Naming by content hash maps identical bytes to the same file across instances and runs,
        // so the File.Exists check below skips rewriting it.
        var newFileName = hash + extension;
        var fullPath = Path.Combine(tempDir, newFileName);

        if (!File.Exists(fullPath))
        {
            File.WriteAllBytes(fullPath, data);
        }
        
        return fullPath;
    }

    private static string ComputeHash(byte[] data)
    {
        using var sha = SHA256.Create();
        // The 32-byte digest encodes to 44 Base64 characters; swapping '/' and '+' and dropping
        // '=' padding makes the text usable as a file name, and the first 16 characters are kept.
        return Convert.ToBase64String(sha.ComputeHash(data))
            .Replace("/", "_")
            .Replace("+", "-")
            .Replace("=", "")
            .Substring(0, 16);
    }
}

public class SoundSequence
{
    private int _count;
    public required string[] SoundFiles { get; init; }
    public string GetNextFile()
    {
        // With _count starting at 0, the first call yields index 1, so the Fold files come out as
        // fold1, fold2, fold0, fold1 and so on. A one-file sequence always yields index 0, and an
        // empty array makes the modulo divide by zero.
        _count = ++_count % SoundFiles.Length;
        return SoundFiles[_count];
    }
}
