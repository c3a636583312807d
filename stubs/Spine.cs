// Stand-in for the Spine runtime (Spine, Spine.Unity). No skeleton data exists here, so every
// animation lasts one fixed second; Complete fires at the end of each play, loopCount counting
// the completed plays.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public event CompleteDelegate Complete;

        public const float Duration = 1f;
        public string current;
        public bool loop;
        float time;
        int plays;
        bool ended;

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current = string.IsNullOrEmpty(animationName) ? null : animationName;
            this.loop = loop;
            time = 0;
            plays = 0;
            ended = false;
        }

        internal void Update(float dt)
        {
            // A play that has ended without looping holds its last frame, as Spine's track entry does.
            if (current == null || ended) return;
            time += dt;
            if (time + 1e-4f < Duration) return;
            time -= Duration;
            plays++;
            ended = !loop;
            Complete?.Invoke(this, 0, plays);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public void Reset() { }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public AnimationState state;
        public bool loop;
        string animationName;

        /// <summary>Setting it starts that animation on track 0 with the current loop setting.</summary>
        public string AnimationName
        {
            get => animationName;
            set
            {
                if (value == animationName) return;
                animationName = value;
                state?.SetAnimation(0, value, loop);
            }
        }

        /// <summary>Builds a fresh state.</summary>
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            state = new AnimationState();
            if (!string.IsNullOrEmpty(animationName)) state.SetAnimation(0, animationName, loop);
        }

        void Awake() => Initialize(false);
        void Update() => state?.Update(Time.deltaTime);

        internal override void OnCopied() { base.OnCopied(); state = null; }
    }
}
