// Stands in for Android.Media of Mono.Android: the microphone and the speaker, on the phone's virtual clock
// (StandIn.Looper.Now). MediaRecorder writes silent MPEG audio as long as it recorded; MediaPlayer reads a file, a
// descriptor or an http URL, takes the length from the audio (TagLib) and plays, seeks and completes on that clock.
using System;
using System.IO;
using System.Net.Http;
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
        IOnCompletionListener completion;
        long Clock => Looper.Main.Now;
        public interface IOnBufferingUpdateListener { void OnBufferingUpdate(MediaPlayer mp, int percent); }
        public interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }
        /// <summary>
        /// The listener is dropped and never called, while Android's player reports buffering
        /// progress for streamed sources.
        /// </summary>
        public void SetOnBufferingUpdateListener(IOnBufferingUpdateListener listener) { }
        public void SetOnCompletionListener(IOnCompletionListener listener) => completion = listener;
        public void SetDataSource(string path) => source = path;
        public void SetDataSource(Java.IO.FileDescriptor fd) => source = fd.Path;
        public void Prepare()
        {
            var data = source.StartsWith("http") ? new HttpClient().GetByteArrayAsync(source).GetAwaiter().GetResult() : File.ReadAllBytes(source);
            using (var f = TagLib.File.Create(new Audio { Name = Path.GetFileName(source), ReadStream = new MemoryStream(data) }))
                duration = (int)f.Properties.Duration.TotalMilliseconds;
        }
        public void Start()
        {
            if (IsPlaying) return;
            if (position >= duration) position = 0;
            Play();
        }
        void Play() { startedAt = Clock; Looper.Main.At(Clock + duration - position, Complete, this); }
        public void Pause() { position = CurrentPosition; startedAt = -1; Looper.Main.Cancel(this); }
        /// <summary>
        /// Stop only pauses here, so Start can resume at once; Android's player must be prepared
        /// again after Stop before it can start.
        /// </summary>
        public void Stop() => Pause();
        public void Reset() { Pause(); source = null; position = duration = 0; }
        public void SeekTo(int msec)
        {
            bool playing = IsPlaying;
            Pause();
            position = Math.Max(0, Math.Min(duration, msec));
            if (playing) Play();
        }
        public bool IsPlaying => startedAt >= 0;
        public int Duration => duration;
        public int CurrentPosition => (int)Math.Min(duration, position + (IsPlaying ? Clock - startedAt : 0));
        void Complete() { startedAt = -1; position = duration; completion?.OnCompletion(this); }

        class Audio : TagLib.File.IFileAbstraction
        {
            public string Name { get; set; }
            public Stream ReadStream { get; set; }
            public Stream WriteStream => ReadStream;
            public void CloseStream(Stream stream) { }
        }
    }

    public class MediaRecorder : Java.Lang.Object
    {
        string file;
        long startedAt = -1, recorded;
        public void SetAudioSource(AudioSource source) { }
        /// <summary>
        /// The format and encoder are ignored: Stop always writes the silent MPEG frames described
        /// below, whatever was asked for here.
        /// </summary>
        public void SetOutputFormat(OutputFormat format) { }
        public void SetAudioEncoder(AudioEncoder encoder) { }
        public void SetOutputFile(string path) => file = path;
        public void Prepare() { }
        public void Start() => startedAt = Looper.Main.Now;
        public void Pause() { recorded += Looper.Main.Now - startedAt; startedAt = -1; }
        public void Resume() => startedAt = Looper.Main.Now;
        // Silent MPEG-1 Layer III frames (32 kHz, 32 kbit/s, mono): 144 bytes, 36 ms each.
        public void Stop()
        {
            if (startedAt >= 0) Pause();
            var frame = new byte[144];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x18; frame[3] = 0xC0;
            using (var s = File.Create(file))
                for (long i = 0; i < (recorded + 35) / 36; i++) s.Write(frame, 0, frame.Length);
        }
        public void Reset() { file = null; recorded = 0; startedAt = -1; }
    }
}
