// Stand-in for the Unity engine (UnityEngine.ParticleSystem, ParticleSystem.MainModule): plain headless version for this project.
// No particles are made: a system is never alive, so it has finished as soon as it is played. Like Unity's, it comes
// with its renderer.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        private float m_SimulationSpeed = 1f;

        public MainModule main => new MainModule(this);

        public bool isPlaying => false;

        public void Play()
        {
        }

        public void Play(bool withChildren)
        {
        }

        public void Stop()
        {
        }

        public void Stop(bool withChildren)
        {
        }

        public bool IsAlive() => false;

        public bool IsAlive(bool withChildren) => false;

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration => 0f;

            public float simulationSpeed
            {
                get => m_System.m_SimulationSpeed;
                set => m_System.m_SimulationSpeed = value;
            }
        }
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5,
    }
}
