/*
 * Plays voice alerts as synthesized speech or as audio files, and lets a new alert interrupt the
 * current one based on priority and elapsed time. Each priority has one reusable slot in _list,
 * and _currentItem tracks the last alert started. CheckIfCanSpeak tests a new alert against that
 * item; Speak or SpeakAudioFile then refreshes the slot and passes it to InteralSpeak. Speech runs
 * asynchronously on the synthesizer, while audio files play through MediaPlayer on the
 * synchronization context captured at construction.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;
using System.Speech.Synthesis;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// One pending or playing alert. Prompt is set only for speech items, so it stays null for
    /// audio-file items.
    /// </summary>
    public class VoiceItem
    {
        public VoiceType Type { get; set; }

        public string Value { get; set; }

        internal DateTime SpeakTime { get; set; }

        internal VoicePriority Priority { get; set; }

        internal Prompt Prompt { get; set; }

    }

    public class VoiceSpeaker
    {
        private readonly SpeechSynthesizer _speak;
        private readonly MediaPlayer _player;
        private readonly SynchronizationContext _uiContext;
        /// <summary>
        /// Sized to the number of VoicePriority members and indexed by the priority cast to int; a
        /// slot is reused when a new alert of the same type arrives at that priority.
        /// </summary>
        private readonly VoiceItem[] _list;
        private VoiceItem _currentItem;
        private readonly VoicePriority[] _prioritis;
        /// <summary>
        /// Seconds during which the current alert holds off priorities with a lower value; 8 by
        /// default.
        /// </summary>
        private int _TimespanSeconds;

        /// <summary>
        /// 语音播放时间段
        /// </summary>
        public int TimeSpanSeconds
        {
            set => _TimespanSeconds = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VoiceSpeaker()
        {
            _speak = new SpeechSynthesizer();
            _player = new MediaPlayer
            {
                Volume = 1,
            };
            _TimespanSeconds = 8;
            // Captured so audio playback can be sent back to this thread; if the object is built
            // on a thread with no context, audio files are never played.
            _uiContext = SynchronizationContext.Current;
            _speak.Volume = 100;
            _speak.Rate = 0;
            _prioritis = (VoicePriority[])Enum.GetValues(typeof(VoicePriority));
            _list = new VoiceItem[_prioritis.Length];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _speak.Dispose();
            _player.Close();
        }

        private bool _isStoppingAll;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Speak(string content, VoicePriority priority)
        {
            // New speech is dropped while StopAll is cancelling.
            if (_isStoppingAll)
            {
                return;
            }

            if (CheckIfCanSpeak(priority))
            {
                var item = _list[(int)priority];
                // A slot holding an audio item is replaced rather than reused, so the slot's Type
                // always matches the queued content.
                if (item != null && item.Type == VoiceType.Speech)
                {
                    item.Value = content;
                    item.SpeakTime = DateTime.Now;
                }
                else
                {
                    item = new VoiceItem
                    {
                        Type = VoiceType.Speech,
                        Priority = priority,
                        Value = content,
                        SpeakTime = DateTime.Now,
                    };
                    _list[(int)priority] = item;
                }
                // Set before playback starts, so it is the item that later alerts are compared
                // against.
                _currentItem = item;
                InteralSpeak(item);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpeakAudioFile(string filename, VoicePriority priority)
        {
            if (CheckIfCanSpeak(priority))
            {
                var item = _list[(int)priority];
                if (item != null && item.Type == VoiceType.Wav)
                {
                    item.Value = filename;
                    item.SpeakTime = DateTime.Now;
                }
                else
                {
                    item = new VoiceItem
                    {
                        Type = VoiceType.Wav,
                        Priority = priority,
                        Value = filename,
                        SpeakTime = DateTime.Now,
                    };
                    _list[(int)priority] = item;
                }
                _currentItem = item;
                InteralSpeak(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopAll()
        {
            _isStoppingAll = true;
            // Cancels queued and running synthesized speech only; an audio file already playing
            // through MediaPlayer keeps playing.
            _speak.SpeakAsyncCancelAll();
            _isStoppingAll = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectVoice(string cultureName)
        {
            try
            {
                // Picks the first installed voice whose culture name matches exactly, e.g.
                // "zh-CN". If none matches or an error occurs, the current voice is kept.
                var voice = _speak.GetInstalledVoices()
                    .FirstOrDefault(x => x.VoiceInfo.Culture.Name == cultureName);
                if (voice != null)
                {
                    _speak.SelectVoice(voice.VoiceInfo.Name);
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InteralSpeak(VoiceItem item)
        {
            if (item != null && !string.IsNullOrEmpty(item.Value))
            {
                if (item.Type == VoiceType.Speech)
                {
                    try
                    {
                        // SpeakAsync returns at once. The Prompt is kept so CheckIfCanSpeak can
                        // test IsCompleted and cancel just this utterance.
                        item.Prompt = _speak.SpeakAsync(item.Value);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (item.Type == VoiceType.Wav)
                {
                    // Send runs synchronously on the captured context because MediaPlayer belongs
                    // to the thread that created it. Pending speech is cancelled first so the file
                    // doesn't overlap it.
                    _uiContext?.Send(e =>
                    {
                        try
                        {
                            _speak?.SpeakAsyncCancelAll();
                            _player.Close();
                            // RelativeOrAbsolute lets Value be a relative path as well as a full
                            // path or URI.
                            _player.Open(new Uri(item.Value, UriKind.RelativeOrAbsolute));
                            _player.Play();
                        }
                        catch (Exception)
                        {
                        }
                    }, null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfCanSpeak(VoicePriority priority)
        {
            if (_currentItem != null)
            {
                // A null prompt means the current item is an audio file or its speech never
                // started, so any new alert is allowed.
                if (_currentItem.Prompt == null)
                {
                    //语音合成器没有工作时
                    return true;
                }

                // A new priority whose value is equal to or greater than the current one always
                // wins, and the current utterance is cancelled if it is still running.
                if (_currentItem.Priority <= priority)
                {
                    if (!_currentItem.Prompt.IsCompleted)
                    {
                        _speak.SpeakAsyncCancel(_currentItem.Prompt);
                    }
                    return true;
                }
                //If it's a higher level of priority than the current one, if the current alarm count time is less than the warning interval,
                //the filtered uses the current language to broadcast the self, otherwise allow broadcast.
                if ((DateTime.Now - _currentItem.SpeakTime).TotalSeconds >= _TimespanSeconds)
                {
                    if (!_currentItem.Prompt.IsCompleted)
                    {
                        _speak.SpeakAsyncCancel(_currentItem.Prompt);
                    }
                    return true;
                }
                return false;
            }

            // Nothing has been spoken yet, so the first alert is always allowed.
            return true;
        }
    }
    /// <summary>
    /// Chooses how InteralSpeak plays a VoiceItem's Value: as text to synthesize, or as an audio
    /// file path.
    /// </summary>
    public enum VoiceType
    {
        Speech,
        Wav
    }
}
