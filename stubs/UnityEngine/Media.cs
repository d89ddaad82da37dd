// Stand-in for Unity's media components: animations, particles, renderers and audio. Nothing is
// drawn or heard; the audio tells the host what it played.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Named states that the host adds; a played state runs until it is stopped.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        private AnimationState playing;

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public bool isPlaying { get { return playing != null; } }

        public void AddClip(string name)
        {
            states.Add(new AnimationState { name = name });
        }

        /// <summary>
        /// Plays the first state, the default clip.
        /// </summary>
        public bool Play()
        {
            playing = states.FirstOrDefault();
            return isPlaying;
        }

        public bool Play(string name)
        {
            playing = this[name];
            return isPlaying;
        }

        public bool IsPlaying(string name)
        {
            return playing != null && playing.name == name;
        }

        public void Stop()
        {
            playing = null;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// A played system stays playing in this stub until Stop is called, unlike Unity, where a
        /// system that does not loop stops by itself once its duration and particles run out.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.isPlaying = false;
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? Below(transform) : new[] { this };
        }

        private static IEnumerable<ParticleSystem> Below(Transform t)
        {
            ParticleSystem own = t.GetComponent<ParticleSystem>();
            if (!(own is null))
                yield return own;
            foreach (Transform child in t.children)
                foreach (ParticleSystem system in Below(child))
                    yield return system;
        }
    }

    /// <summary>
    /// Each renderer has a material of its own.
    /// </summary>
    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// With no clip set, this stub throws when it reads clip.name, unlike Unity, which plays
        /// nothing.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Engine.output("sound " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// This stub ignores volumeScale, unlike Unity, which scales the clip's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Engine.output("sound " + clip.name);
        }
    }

    /// <summary>
    /// A named blank placeholder.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }
}
