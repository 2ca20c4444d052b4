// Stands in for Android.Media of Mono.Android. Only compiles for now; its time runs on the phone's virtual clock
// (StandIn.Looper.Now), so playback and recording can be finished on top of it.
using System;
using StandIn;

namespace Android.Media
{
    public enum AudioSource { Mic = 1 }
    public enum OutputFormat { Mpeg4 = 2 }
    public enum AudioEncoder { Aac = 3 }

    public class MediaPlayer : Java.Lang.Object
    {
        string source;
        int position, duration;
        long startedAt = -1;
        long Clock => Looper.Main.Now;
        public interface IOnBufferingUpdateListener { void OnBufferingUpdate(MediaPlayer mp, int percent); }
        public interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }
        public void SetOnBufferingUpdateListener(IOnBufferingUpdateListener listener) { }
        public void SetOnCompletionListener(IOnCompletionListener listener) { }
        public void SetDataSource(string path) => source = path;
        public void SetDataSource(Java.IO.FileDescriptor fd) => source = fd.Path;
        public void Prepare() { }
        public void Start() => startedAt = Clock;
        public void Pause() { position = CurrentPosition; startedAt = -1; }
        public void Stop() => Pause();
        public void Reset() { source = null; position = duration = 0; startedAt = -1; }
        public void SeekTo(int msec) { position = msec; if (startedAt >= 0) startedAt = Clock; }
        public bool IsPlaying => startedAt >= 0;
        public int Duration => duration;
        public int CurrentPosition => (int)Math.Min(duration, position + (startedAt >= 0 ? Clock - startedAt : 0));
    }

    public class MediaRecorder : Java.Lang.Object
    {
        string file;
        long startedAt = -1, recorded;
        public void SetAudioSource(AudioSource source) { }
        public void SetOutputFormat(OutputFormat format) { }
        public void SetAudioEncoder(AudioEncoder encoder) { }
        public void SetOutputFile(string path) => file = path;
        public void Prepare() { }
        public void Start() => startedAt = Looper.Main.Now;
        public void Pause() { recorded += Looper.Main.Now - startedAt; startedAt = -1; }
        public void Resume() => startedAt = Looper.Main.Now;
        public void Stop() { if (startedAt >= 0) Pause(); }
        public void Reset() { file = null; recorded = 0; startedAt = -1; }
    }
}
