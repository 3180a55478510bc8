// Stand-in for the game engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): sounds,
// particles, animations, lights, sprites and the UI parts, holding the state a screen would show.
// Nothing is drawn or heard; a sprite is a named blank placeholder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Playing and stopping do nothing in this stub, unlike Unity, where they start and stop
        /// the system's emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class Animation : Behaviour
    {
        public string lastPlayed;

        /// <summary>
        /// Always true here, only recording the name; Unity returns false for a clip name it lacks.
        /// </summary>
        public bool Play(string animation)
        {
            lastPlayed = animation;
            return true;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class LensFlare : Behaviour
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite, disabledSprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        public UnityEvent onClick = new UnityEvent();

        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
                call();
        }
    }
}
