// Stand-in for Unity's engine (see README): Animator, keeps the state it was told to play.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string m_State;

        public void Play(string stateName) { m_State = stateName; }
    }
}
