// Stand-in for Unity's engine (see README): Animator and Animation, which keep the state they were told to play.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string m_State;

        public void Play(string stateName) { m_State = stateName; }
    }

    public sealed class Animation : Behaviour
    {
    }
}
