// Stand-in for .NET's System.Speech (the Windows speech engine, an audio device; Mono has none): the synthesiser
// 015's VoiceSpeaker drives. It has no voices and says nothing: a spoken prompt is done at once.
using System.Collections.ObjectModel;
using System.Globalization;

[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Speech.Synthesis
{
    public class Prompt
    {
        public bool IsCompleted { get; internal set; }
    }

    public class VoiceInfo
    {
        public string Name { get; internal set; }
        public CultureInfo Culture { get; internal set; }
    }

    public class InstalledVoice
    {
        public VoiceInfo VoiceInfo { get; internal set; }
    }

    public sealed class SpeechSynthesizer : IDisposable
    {
        public int Volume { get; set; } = 100;
        public int Rate { get; set; }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices() => new ReadOnlyCollection<InstalledVoice>(new InstalledVoice[0]);

        public void SelectVoice(string name) => throw new ArgumentException("no voice installed: " + name, nameof(name));

        public Prompt SpeakAsync(string textToSpeak) => new Prompt { IsCompleted = true };

        public void SpeakAsyncCancel(Prompt prompt)
        {
        }

        public void SpeakAsyncCancelAll()
        {
        }

        public void Dispose()
        {
        }
    }
}
