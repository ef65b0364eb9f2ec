// Stand-in for Unity's built-in components and assets: Camera, SpriteRenderer, Sprite, ParticleSystem, Canvas, AudioSource, AudioClip.
using System;
using System.Linq;

namespace UnityEngine
{
    /// Orthographic: the screen centre is at the camera's position and the screen height spans twice orthographicSize.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * UnitsPerPixel, centre.y + (position.y - Screen.height / 2f) * UnitsPerPixel, centre.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - centre.x) / UnitsPerPixel, Screen.height / 2f + (position.y - centre.y) / UnitsPerPixel, position.z - centre.z);
        }
    }

    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1f, 1f);
        public int sortingOrder;
        public SpriteMaskInteraction maskInteraction;
    }

    public class ParticleSystem : Component
    {
        Color _startColor;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public Color startColor
            {
                get => _system._startColor;
                set => _system._startColor = value;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// There is no speaker here: each sound played prints one line naming the clip, unless muted.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        float _volume = 1f;

        public float volume
        {
            get => _volume;
            set => _volume = Math.Clamp(value, 0f, 1f);
        }

        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip) => Print(clip);

        public void Play()
        {
            isPlaying = true;
            Print(clip);
        }

        bool _paused;

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= _paused;
            _paused = false;
        }

        public void Stop() => isPlaying = _paused = false;

        void Print(AudioClip played)
        {
            if (!mute)
                Console.WriteLine($"audio: {(played == null ? "(no clip)" : played.name)} at volume {volume}");
        }
    }
}
