/*
 * Declares two behaviorless enums; their first members are zero, each type's default.
 */
using Android.OS;
using Android.Media;

namespace BrideTia
{
    public enum RecordingState
    {
        Stopped = 0,
        Monitoring,
        Recording,
        RequestedStop,
        Playing
    }
    public enum RecordingOptions
    {
        Insert = 0,
        Append,
        Overwrite
    }
}
