// Stand-in for Unity's audio: clips are silent with a length, and a source "plays" by printing
// the clip's name and counting down its length.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float time;

        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            time = 0f;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() => playing = false;

        internal void PlayOut(float deltaTime)
        {
            if (!playing) return;
            time += deltaTime;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else playing = false;
        }
    }
}
