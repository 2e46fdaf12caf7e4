// Stands in for CRIWARE ADX2 and Sofdec2 (CriWare, CriAtom, CriMana): plays nothing and reports playback done.
using System.Collections.Generic;
using UnityEngine;

public static class CriWare
{
    public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
}

public class CriFsBinder
{
}

public class CriAtom : MonoBehaviour
{
    static readonly Dictionary<string, CriAtomCueSheet> sheets = new Dictionary<string, CriAtomCueSheet>();

    /// <summary>
    /// Always false here; CRIWARE reports true while cue sheets are still loading.
    /// </summary>
    public static bool CueSheetsAreLoading { get { return false; } }

    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
    {
        return sheets[name] = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile, acb = new CriAtomExAcb() };
    }

    public static void RemoveCueSheet(string name) { sheets.Remove(name); }

    public static CriAtomCueSheet GetCueSheet(string name)
    {
        CriAtomCueSheet s;
        return sheets.TryGetValue(name, out s) ? s : null;
    }

    public static CriAtomExAcb GetAcb(string cueSheetName) { return GetCueSheet(cueSheetName)?.acb; }
}

public class CriAtomCueSheet
{
    public string name, acbFile, awbFile;
    public CriAtomExAcb acb;
    public bool IsLoading { get { return false; } }
}

public class CriAtomExAcb
{
}

public struct CriAtomExPlayback
{
    public enum Status { Prep = 0, Playing, Removed }

    public Status status { get { return Status.Removed; } }
    public long time { get { return 0; } }
    public Status GetStatus() { return Status.Removed; }
    public void Stop() { }
    public void Pause() { }
    public void Resume(CriAtomEx.ResumeMode mode) { }
}

public static class CriAtomEx
{
    public enum ResumeMode { AllPlayback = 0, PausedPlayback = 1, PreparedPlayback = 2 }
}

public class CriAtomExPlayer : System.IDisposable
{
    public enum Status { Stop = 0, Prep, Playing, PlayEnd, Error }

    Status _status;
    public string cueName;
    public float volume = 1f;

    public void SetCue(CriAtomExAcb acb, string name) { cueName = name; }
    public void SetVolume(float v) { volume = v; }
    public void SetStartTime(long ms) { }
    public void Update(CriAtomExPlayback playback) { }
    /// <summary>
    /// Goes straight to PlayEnd, while CRIWARE passes through Prep and Playing first.
    /// </summary>
    public CriAtomExPlayback Start() { _status = Status.PlayEnd; return new CriAtomExPlayback(); }
    public void Stop() { _status = Status.Stop; }
    public void Pause(bool sw) { }
    public Status GetStatus() { return _status; }
    public void Dispose() { _status = Status.Stop; }
}

public class CriAtomSource : MonoBehaviour
{
    public enum Status { Stop = 0, Prep, Playing, PlayEnd, Error }

    public string cueSheet, cueName;
    public float volume = 1f;
    public bool loop;
    public Status status { get; private set; }

    public CriAtomExPlayback Play() { status = Status.PlayEnd; return new CriAtomExPlayback(); }
    public CriAtomExPlayback Play(string cueName) { this.cueName = cueName; return Play(); }
    public void Stop() { status = Status.Stop; }
    public void Pause(bool sw) { }
}

public static class CriMana
{
    public class Player
    {
        public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error, StopProcessing, ReadyForRendering }
        public enum SetMode { New, Append, AppendRepeatedly }

        Status _status = Status.Stop;
        int _startFrame;
        public string moviePath { get; private set; }

        public Status status
        {
            // Reads PlayEnd from the frame after Start, while a real movie plays for its full
            // length.
            get { return _status == Status.Playing && Time.frameCount > _startFrame ? (_status = Status.PlayEnd) : _status; }
        }

        public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode = SetMode.New)
        {
            this.moviePath = moviePath;
            return true;
        }

        public void Prepare() { if (_status == Status.Stop) _status = Status.Ready; }
        public void Start() { _status = Status.Playing; _startFrame = Time.frameCount; }
        public void Stop() { _status = Status.Stop; }
        public void Pause(bool sw) { }
        public void SetSeekPosition(int frameNumber) { }
    }
}

public class CriManaMovieController : MonoBehaviour
{
    CriMana.Player _player;
    public CriMana.Player player { get { return _player ?? (_player = new CriMana.Player()); } }
}
