using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using AlraVio;

namespace RCBasics
{
    /// <summary>
    /// The worksheet's Sound function: Sound(samples) plays one channel, Sound(left, right) two.
    /// A following loop argument of 1 repeats the sound until the next Sound call; a level
    /// argument of 1 scales the samples to full loudness, otherwise they are values from -1 to 1.
    /// Samples play as 16-bit PCM at 44100 per second.
    /// </summary>
    public static class SoundTools
    {
        const int SampleRate = 44100;
        static SoundPlayer player;

        public static bool Sound(List<Number> args)
        {
            int channels = 0;
            while (channels < 2 && channels < args.Count && args[channels].list != null) channels++;
            if (channels == 0) return false;
            bool loop = args.Count > channels && args[channels].val != 0;
            bool level = args.Count > channels + 1 && args[channels + 1].val != 0;

            int length = args[0].list.Count;
            double peak = 0;
            for (int c = 0; c < channels; c++)
            {
                length = Math.Min(length, args[c].list.Count);
                foreach (Number n in args[c].list) peak = Math.Max(peak, Math.Abs(n.val));
            }
            double scale = level && peak > 0 ? 1 / peak : 1;

            MemoryStream wav = new MemoryStream();
            BinaryWriter w = new BinaryWriter(wav);
            int dataLength = length * channels * 2;
            w.Write("RIFF".ToCharArray()); w.Write(36 + dataLength); w.Write("WAVE".ToCharArray());
            w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)channels);
            w.Write(SampleRate); w.Write(SampleRate * channels * 2); w.Write((short)(channels * 2)); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(dataLength);
            for (int i = 0; i < length; i++)
                for (int c = 0; c < channels; c++)
                    w.Write((short)(Math.Max(-1, Math.Min(1, args[c].list[i].val * scale)) * short.MaxValue));
            wav.Position = 0;

            if (player != null) player.Stop();
            player = new SoundPlayer(wav);
            if (loop) player.PlayLooping(); else player.Play();
            return true;
        }
    }
}
