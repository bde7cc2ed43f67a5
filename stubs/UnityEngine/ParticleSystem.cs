// Stand-in for UnityEngine.ParticleSystem: whether it plays and emits; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool emitting = true;

        public bool isPlaying { get; private set; } = true;

        public EmissionModule emission => new EmissionModule(this);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            isPlaying = false;
        }

        /// <summary>A view of the system's emission, as in Unity: setting it changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }
}
