// Stand-in for Unity's engine (see README): Camera; screen pixels are world units, so it maps points as they are.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static Camera s_Main;

        public static Camera main
        {
            get
            {
                if (s_Main == null) s_Main = new GameObject("Main Camera").AddComponent<Camera>();
                return s_Main;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
